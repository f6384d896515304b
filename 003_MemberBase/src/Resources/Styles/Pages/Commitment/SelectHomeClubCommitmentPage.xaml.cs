/*
 * Code-behind for a XAML resource dictionary; constructing it fills the dictionary from its paired
 * markup.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.Resources.Styles.Pages.Commitment
{
    public partial class SelectHomeClubCommitmentPage : ResourceDictionary
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SelectHomeClubCommitmentPage()
        {
            // This generated call loads the XAML entries; without it the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
