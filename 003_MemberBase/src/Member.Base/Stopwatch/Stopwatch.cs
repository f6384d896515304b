using App.Platform;

namespace Member.Base.Stopwatch
{
    /// <summary>
    /// Represent basic stopwatch
    /// </summary>
    public partial class Stopwatch
    {
        /// <summary>
        /// Flag only; no logic is attached to it in this partial class.
        /// </summary>
        public bool PreparationCountdownOn { get; set; }
    }
}
