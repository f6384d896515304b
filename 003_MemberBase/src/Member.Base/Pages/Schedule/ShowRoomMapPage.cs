/*
 * Read-only room map that hides the confirm button, ignores taps on spots and highlights the spot
 * matching SelectedSpotId.
 */
using App.Platform.Forms.Controls;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule {
    internal class ShowRoomMapPage : RoomMapPage {
        public long? SelectedSpotId { get; set; }

        protected override void SetupUI() {
            base.SetupUI();

            // Set after the base SetupUI and after UpdateView's title, so this title is shown.
            Title = "ROOM MAP";
        }

        protected override void SetupControls() {
            base.SetupControls();

            if (Model != null)
                ConfirmButton!.IsVisible = false;
        }

        protected override ExtendedButton GenerateSpotButton(long spotNumber, long spotId, bool isDisabled) {
            ExtendedButton button = base.GenerateSpotButton(spotNumber, spotId, isDisabled);

            button.InputTransparent = true;

            // Applied after the base colours, so it overrides disabled colouring too.
            if (spotId == SelectedSpotId)
                SetButtonSelected(button);

            return button;
        }
    }
}
