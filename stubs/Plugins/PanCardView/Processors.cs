// Stand-in for PanCardView.Processors: what puts the front card in place when it comes up and while a finger pans it.
using System;
using Xamarin.Forms;

namespace PanCardView.Processors
{
	public interface ICardProcessor
	{
		// The card has come to the front, from the next item (1), the previous one (-1) or in place (0).
		void HandleAppear(View card, CardsView cardsView, int direction);

		// A finger has moved the front card by totalX since the pan began.
		void HandlePan(View card, CardsView cardsView, double totalX);
	}

	// Cards on a stack: the front card follows the finger and tilts with it.
	public class CardsProcessor : ICardProcessor
	{
		public virtual void HandleAppear(View card, CardsView cardsView, int direction)
		{
			card.TranslationX = 0;
			card.Rotation = 0;
			card.Opacity = 1;
			card.IsVisible = true;
		}

		public virtual void HandlePan(View card, CardsView cardsView, double totalX)
		{
			card.TranslationX = totalX;
			var width = cardsView.Width > 0 ? cardsView.Width : 1;
			card.Rotation = Math.Max(-1, Math.Min(1, totalX / width)) * 20;
		}
	}

	// Cards side by side: the front card slides with the finger.
	public class CarouselProcessor : ICardProcessor
	{
		public virtual void HandleAppear(View card, CardsView cardsView, int direction)
		{
			card.TranslationX = 0;
			card.Opacity = 1;
			card.IsVisible = true;
		}

		public virtual void HandlePan(View card, CardsView cardsView, double totalX) => card.TranslationX = totalX;
	}
}
