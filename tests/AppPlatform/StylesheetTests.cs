using System;
using App.Platform.Forms.FSS;
using App.Platform.Forms.FSS.Stylesheets;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Tests.AppPlatform
{
	public class StylesheetTests
	{
		/// <summary>
		/// The sheet is single-quoted JSON, which JObject.Parse accepts. A nested key selects
		/// descendants of the outer one, and a leading '&gt;' selects direct children only.
		/// 'Entry.missing' matches no element these tests build.
		/// </summary>
		const string Sheet = @"{
			'Label': { 'TextColor': '#FF0000' },
			'StackLayout.card': {
				'Padding': '10,5',
				'Spacing': 3,
				'Label#title': { 'TextColor': 'Blue', 'HorizontalOptions': 'CenterAndExpand' },
				'>Button': { 'BackgroundColor': 'Green' }
			},
			'Label[Platform=iOS]': { 'TextColor': 'Yellow' },
			'Entry.missing': { 'TextColor': 'Pink' }
		}";

		static Styler Style(Element root) => new Styler(root, Node.Create(new JsonStylesheet(JObject.Parse(Sheet))));

		[Fact]
		public void StylesheetStylesTreeByTagClassIdAndNesting()
		{
			var title = new Label { StyleId = "title" };
			var plain = new Label();
			var direct = new Button();
			var nested = new Button();
			var card = new StackLayout { ClassId = "card", Children = { title, direct, new StackLayout { Children = { nested } } } };
			var root = new StackLayout { Children = { card } };

			Style(root);
			// plain is added after styling and must still be styled, so the Styler follows
			// children added later.
			root.Children.Add(plain);

			Assert.Equal(new Thickness(10, 5), card.Padding);
			Assert.Equal(3, card.Spacing);
			Assert.Equal(Color.Blue, title.TextColor);
			Assert.Equal(LayoutOptions.CenterAndExpand, title.HorizontalOptions);
			Assert.Equal(Color.FromHex("#FF0000"), plain.TextColor);
			Assert.Equal(Color.Green, direct.BackgroundColor);
			// nested is a grandchild of the card, so '>Button' does not reach it.
			Assert.Equal(Color.Default, nested.BackgroundColor);
		}

		[Fact]
		public void SelectorsForAnotherPlatformOrAbsentClassMatchNothing()
		{
			var entry = new Entry { ClassId = "other" };
			var label = new Label();
			Style(new StackLayout { Children = { entry, label } });

			Assert.Equal(Color.Default, entry.TextColor);
			Assert.Equal(Color.FromHex("#FF0000"), label.TextColor);
			// An id outweighs two classes in selector score.
			Assert.True(new Selector { TagName = "Label", Id = "x" }.Score > new Selector { TagName = "Label", Classes = { "a", "b" } }.Score);
		}

		[Fact]
		public void ElementRestyledWhenItsClassChanges()
		{
			var layout = new StackLayout();
			Style(new StackLayout { Children = { layout } });
			Assert.Equal(new Thickness(0), layout.Padding);
			// Changing ClassId restyles the element at once, with no further call.
			layout.ClassId = "card";
			Assert.Equal(new Thickness(10, 5), layout.Padding);
		}

		[Fact]
		public void MalformedValuesAreRejected()
		{
			// Bad values throw while the stylesheet is built, not later while styling.
			Assert.ThrowsAny<Exception>(() => new JsonStylesheet(JObject.Parse("{ 'Label': { 'TextColor': 'notacolor' } }")));
			Assert.ThrowsAny<Exception>(() => new JsonStylesheet(JObject.Parse("{ 'Label': { 'Padding': '1,2,3' } }")));
			Assert.ThrowsAny<Exception>(() => new JsonStylesheet(JObject.Parse("{ 'Label': { 'HorizontalOptions': 'Sideways' } }")));
		}
	}
}
