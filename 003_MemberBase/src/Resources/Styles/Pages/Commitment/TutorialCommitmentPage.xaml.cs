/*
 * Code-behind for a XAML resource dictionary, filled from its paired markup on construction.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Commitment
{
    public partial class TutorialCommitmentPage : ResourceDictionary
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public TutorialCommitmentPage()
        {
            // Loads the XAML-declared entries; skipping it leaves the dictionary empty.
            this.InitializeComponent();
        }
    }
}
