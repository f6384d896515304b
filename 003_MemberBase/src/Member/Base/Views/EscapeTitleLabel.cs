/*
 * Shows a title as two stacked labels, each in its own StackLayout. Setting Text splits it at the
 * first space into line one and line two, and each line setter re-checks both lines' lengths to
 * switch both labels between the normal and long-name style classes and set ClassId. On Android
 * the stack is bottom-aligned and the first row is hidden when line one is empty.
 */
using System;
using Xamarin.Forms;

namespace Member.Base.Views
{
	public class EscapeTitleLabel : StackLayout
	{
        public Label LineOne { get; set; } = new Label();
        protected Label LineTwo { get; set; } = new Label();
        /// <summary>
        /// Static, so changing it affects every title label from the next length check onward.
        /// </summary>
        public static int LongNameLength = 14;
        public static bool ForceLineBreakOnSpace = true;

		public EscapeTitleLabel()
		{
            if (Device.RuntimePlatform == "Android")
            {
                VerticalOptions = LayoutOptions.End;
            }

            LineOne.StyleClass = new[] { "EscapeTitleLabelStackLayoutLabel" };
            LineTwo.StyleClass = new[] { "EscapeTitleLabelStackLayoutLabel" };

			Children.Add(new StackLayout { 
				Children = { LineOne },
				StyleClass = new[] { "EscapeTitleLabelStackLayout" }
			});

			Children.Add(new StackLayout { 
				Children = { LineTwo },
				StyleClass = new[] { "EscapeTitleLabelStackLayout" }
			});
		}

        protected void CheckForLongName()
        {
            // Any line longer than 14 characters, for example a 15-character word, switches both
            // lines to the long-name style together.
            if ((LineOne.Text != null && LineOne.Text.Length > LongNameLength) ||
                (LineTwo.Text != null && LineTwo.Text.Length > LongNameLength))
            {
                LineOne.StyleClass = new[] { "EscapeTitleLabelStackLayoutLongNameLabel" };
                LineTwo.StyleClass = new[] { "EscapeTitleLabelStackLayoutLongNameLabel" };
                ClassId = "LongName";
            }
            else
            {
                LineOne.StyleClass = new[] { "EscapeTitleLabelStackLayoutLabel" };
                LineTwo.StyleClass = new[] { "EscapeTitleLabelStackLayoutLabel" };
                ClassId = "";
            }
        }

        /// <summary>
        /// "Full Body Blast" gives ("Full", "Body Blast"). With no space, or with
        /// ForceLineBreakOnSpace off, the result is (null, text), and the whole title goes on line
        /// two. The text must not be null, because IndexOf is called on it.
        /// </summary>
        protected Tuple<string, string> SplitText(string text)
        {
            int lineBreak = text.IndexOf(' ');
            if (lineBreak >= 0 && ForceLineBreakOnSpace)
            {
                return new Tuple<string, string>(text.Substring(0, lineBreak), text.Substring(lineBreak + 1));
            }
            else
            {
                return new Tuple<string, string>(null, text);
            }
        }

        public string Text
        {
            set
            {
                var lines = SplitText(value);
                LineOneText = lines.Item1;
                LineTwoText = lines.Item2;
                // StyleId keeps the full unsplit title.
                StyleId = value;
            }
        }

        public string LineOneText
        {
            set
            {
                // Null or empty becomes "" so that the length check sees a string.
                LineOne.Text = !string.IsNullOrEmpty(value) ? value : "";
                // Hiding the first row on Android lets a one-line title take a single row.
                if (Device.RuntimePlatform == "Android")
                {
                    (Children[0] as StackLayout).IsVisible = !string.IsNullOrEmpty(value);
                }
                CheckForLongName();
            }
        }

        public string LineTwoText
        {
            set
            {
                LineTwo.Text = !string.IsNullOrEmpty(value) ? value : "";
                CheckForLongName();
            }
        }
	}
}
