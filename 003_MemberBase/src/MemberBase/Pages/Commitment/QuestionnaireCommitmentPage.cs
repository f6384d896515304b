/*
 * Runs a questionnaire as a series of screens driven by Index: a welcome screen at -1, one screen
 * per entry of Confirmation.NormSet.Norms, and a thank-you screen at Count. Each question title
 * may hold bracketed rules such as [=2], [<4] or [>1]. UpdateContent turns these rules into
 * predicates on the number of selected choices, and UpdateNextButtonAvailability checks them after
 * every tap to enable Next and fade the bottom bar. OnNext and OnBack change Index, blink the
 * content and re-render, sharing one busy flag. Continuing from the thank-you screen posts every
 * question's choices as one benchmark and calls AcceptEula on success. SetupControls must run
 * before SetupLayout, and IsBackButtonInTheHeader must be set before SetupLayout because it
 * decides where BackButton is placed.
 */
using Member.Base.Api.Controllers.Benchmarks;
using Member.Base.Api.Models.Benchmarks.Create;
using Member.Base.Api.Models.Serialize.BenchmarkValue;
using Member.Base.Api.Models.Serialize.Norm;
using Member.Base.Services;
using App.Platform.Ioc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.Base.Pages.Commitment
{
    [Provides(typeof(QuestionnaireCommitmentPage))]
    public class QuestionnaireCommitmentPage : BaseCommitmentPage
    {
        /// <summary>
        /// Group 1 is the comparison sign and group 2 the number, so "Pick colors [=2]" yields "="
        /// and "2"; the same pattern also strips the rules from the displayed title.
        /// </summary>
        public const string QuestionRulePattern = @"\[([<=>])(\d+)\]";
        
        public Image BackgroundImageControl { get; set; }
        public ContentView Overlay { get; set; }
        public Button BackButton { get; set; }
        public Button NextButton { get; set; }
        public Button ContinueButton { get; set; }
        public ContentView BottomSeparator { get; set; }
        public StackLayout ContentLayout { get; set; }
        public StackLayout OuterLayout { get; set; }
        public AbsoluteLayout BottomLayout { get; set; }
        public Label QuestionNumberLabel { get; set; }
        public Label QuestionLabel { get; set; }
        public Label SelectLabel { get; set; }
        public Button SkipButton { get; set; }

        /// <summary>
        /// Shared by OnNext and OnBack so a second tap during the blink animation cannot move Index
        /// twice or start a second submission.
        /// </summary>
        bool _isBusy = false;
        /// <summary>
        /// The same list is read for rendering and for submission; UpdateContent replaces Options
        /// on Count-unit questions in place.
        /// </summary>
        protected List<Show> Questions => Confirmation.NormSet.Norms;
        protected int Count => Questions.Count;
        /// <summary>
        /// Only valid while 0 &lt;= Index &lt; Count; UpdateContent reads it only inside that
        /// range.
        /// </summary>
        protected Show CurrentQuestion => Questions[Index];
        /// <summary>
        /// For example, a title of "Pick colors [=2] " displays as "Pick colors".
        /// </summary>
        protected string CurrentQuestionTitle => Regex.Replace(CurrentQuestion.Title, QuestionRulePattern, string.Empty).Trim();
        /// <summary>
        /// Rebuilt for each question in UpdateContent and read by UpdateNextButtonAvailability; all
        /// predicates must accept the selected count.
        /// </summary>
        protected List<Predicate<int>> CurrentQuestionRules { get; set; }
        /// <summary>
        /// -1 is the welcome screen and Count is the thank-you screen; values in between index
        /// Questions.
        /// </summary>
        protected int Index { get; set; } = -1;
        public bool IsBackButtonInTheHeader { get; set; }
        /// <summary>
        /// The highest number of choices a tap may select; stays int.MaxValue unless an "=" or
        /// "&lt;" rule sets it.
        /// </summary>
        protected int MaxOptionsNum { get; set; }
        /// <summary>
        /// Set before the create request is sent so OnNext ignores repeat taps; cleared again if
        /// the request does not return Ok.
        /// </summary>
        bool isQuestionnairePassed;

        /// <summary>
        /// Next and Continue share OnNext, which tells them apart by Index, not by which button was
        /// tapped.
        /// </summary>
        protected override void SetupControls()
        {
            base.SetupControls();

            BackgroundImageControl = new Image()
            {
                StyleClass = new[] { "BackgroundImage" },
                ClassId = "BackgroundImage",
            };

            OuterLayout = new StackLayout();

            ContentLayout = new StackLayout()
            {
                StyleClass = new[] { "ContentLayout" },
                ClassId = "ContentLayout",
            };
            
            BottomLayout = new AbsoluteLayout()
            {
                StyleClass = new[] { "ProgressiveBottomLayout" },
                ClassId = "ProgressiveBottomLayout",
            };
            
            BottomSeparator = new ContentView()
            {
                StyleClass = new[] { "Separator" },
            };

            BackButton = new Button()
            {
                StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                ClassId = "BackButton",
                Command = new Command(OnBack),
                Text = Localization.Back.ToUpper(),
            };
            
            NextButton = new Button()
            {
                StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                Command = new Command(OnNext),
            };

            ContinueButton = new Button()
            {
                StyleClass = new[] { "ProgressiveBottomLayoutButton" },
                Command = new Command(OnNext),
            };

            Overlay = new ContentView()
            {
                StyleClass = new[] { "ShadowOverlay" },
                ClassId = "ShadowOverlay",
                Opacity = 0,
            };

            QuestionNumberLabel = new Label()
            {
                StyleClass = new[] { "ContentLayoutQuestionNumberLayoutLabel" },
                ClassId = "QuestionNumberLabel",
                FontSize = 18,
            };

            QuestionLabel = new Label()
            {
                ClassId = "QuestionLabel",
                FontSize = 30,
            };
            
            SelectLabel = new Label()
            {
                ClassId = "SelectLabel",
                FontSize = 18,
            };

            // Skip goes straight to AcceptEula without posting any answers.
            SkipButton = new Button()
            {
                StyleClass = new[] { "ContentLayoutQuestionNumberLayoutSkipButton" },
                FontSize = 18,
                ClassId = "SkipButton",
                Text = Localization.SkipText,
                Command = new Command(AcceptEula),
            };
        }

        /// <summary>
        /// Layers background, overlay and content full-size in one AbsoluteLayout, with a
        /// scrollable content area above a fixed bottom bar.
        /// </summary>
        protected override void SetupLayout()
        {
            base.SetupLayout();

            var mainLayout = new AbsoluteLayout();

            mainLayout.Children.Add(BackgroundImageControl,new Rectangle(0,0,1,1), AbsoluteLayoutFlags.All);
            mainLayout.Children.Add(Overlay, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            // In header mode BackButton is kept out of the bottom bar; UpdateContent adds it to
            // the question header instead.
            if (!IsBackButtonInTheHeader)
                BottomLayout.Children.Add(BackButton);
            
            BottomLayout.Children.Add(NextButton);
            BottomLayout.Children.Add(ContinueButton);
            BottomLayout.Children.Add(BottomSeparator);

            var flags = AbsoluteLayoutFlags.All;
            
            AbsoluteLayout.SetLayoutFlags(NextButton, flags);
            // Proportional bounds put Next on the right half here, and Back on the left half
            // below, when both share the bar.
            AbsoluteLayout.SetLayoutBounds(NextButton, new Rectangle(1, 0, .5, 1));
            
            AbsoluteLayout.SetLayoutFlags(ContinueButton, flags);
            AbsoluteLayout.SetLayoutBounds(ContinueButton, new Rectangle(0, 0, 1, 1));

            if (!IsBackButtonInTheHeader)
            {
                AbsoluteLayout.SetLayoutFlags(BackButton, flags);
                AbsoluteLayout.SetLayoutBounds(BackButton, new Rectangle(0, 0, .5, 1));
                AbsoluteLayout.SetLayoutFlags(BottomSeparator, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.HeightProportional);
                AbsoluteLayout.SetLayoutBounds(BottomSeparator, new Rectangle(.5, 0, 2, 1));
            }

            if (IsBackButtonInTheHeader)
            {
                // With Back in the header, Next takes the whole bar width.
                AbsoluteLayout.SetLayoutBounds(NextButton, new Rectangle(1, 0, 1, 1));
                QuestionNumberLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                QuestionNumberLabel.VerticalTextAlignment = TextAlignment.Center;
            }

            // Only the question content scrolls, so the bottom bar stays visible below it.
            OuterLayout.Children.Add(new ScrollView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = ContentLayout,
            });
            OuterLayout.Children.Add(BottomLayout);
            
            mainLayout.Children.Add(OuterLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            Content = mainLayout;
        }

        /// <summary>
        /// Index is still -1 here, so the first render is the welcome screen.
        /// </summary>
        protected override void OnConfirmationSet()
        {
            UpdateContent();
        }

        /// <summary>
        /// Waits 200 ms after load, then fades the shadow overlay to 0.8 opacity over 1000 ms on
        /// the main thread.
        /// </summary>
        protected override async void OnPageLoaded()
        {
            base.OnPageLoaded();

            await Task.Delay(200);
            
            Device.BeginInvokeOnMainThread(() =>
            {
                Overlay.FadeTo(.8, 1000, Easing.CubicInOut);
            });
        }

        /// <summary>
        /// Rebuilds ContentLayout for the current Index: the welcome screen below 0, the thank-you
        /// screen at Count or beyond, otherwise the question with its choices.
        /// </summary>
        protected void UpdateContent()
        {
            UpdateBottomButtonsLayout();

            // The labels and buttons kept as properties are removed here and added back below on
            // every render.
            ContentLayout.Children.Clear();

            if (Index < 0)
            {
                ContentLayout.Children.Add(new Image()
                {
                    StyleClass = new[] { "ContentLayoutLogoText" },
                    ClassId = "LogoText",
                });
                ContentLayout.Children.Add(new Label()
                {
                    StyleClass = new[] { "ContentLayoutLabelWelcome" },
                    FontSize = 30,
                    Text = Localization.CommitmentPage.Welcome.ToUpper(),
                    ClassId = "WelcomeTitle Welcome",
                });
                ContentLayout.Children.Add(new Label()
                {
                    StyleClass = new[] { "ContentLayoutLabelWelcome" },
                    FontSize = 20,
                    Text = App.Platform.HtmlUtility.ExpandHtmlEntities(Confirmation.Text),
                    ClassId = "WelcomeMessage Welcome",
                });
            }
            else
            {
                var numberAndSkipLayout = new StackLayout()
                {
                    StyleClass = new[] { "ContentLayoutQuestionNumberLayout" },
                    ClassId = "QuestionNumberLayout",
                };

                if (IsBackButtonInTheHeader)
                {
                    numberAndSkipLayout.Children.Add(BackButton);
                    BackButton.Text = "<";
                    BackButton.FontAttributes = FontAttributes.Bold;
                    BackButton.FontSize = 20;
                }
                
                numberAndSkipLayout.Children.Add(QuestionNumberLabel);
                numberAndSkipLayout.Children.Add(SkipButton);
                
                ContentLayout.Children.Add(numberAndSkipLayout);
                ContentLayout.Children.Add(QuestionLabel);

                // Past the last question the skip button is hidden and disabled, and the screen
                // shows the thank-you text.
                if (Index >= Count)
                {
                    SkipButton.Opacity = 0;
                    SkipButton.IsEnabled = false;
                    QuestionNumberLabel.Text = Localization.ThankYou;
                    QuestionLabel.Text =
                        string.Format(Localization.CommitmentPage.WelcomeToYourAppPattern,
                            Localization.CommitmentPage.AppName);
                }
                else
                {
                    SkipButton.Opacity = 1;
                    SkipButton.IsEnabled = true;
                    ContentLayout.Children.Add(SelectLabel);
                    
                    // Shown one-based, so Index 0 of 5 questions reads as step 1 of 5.
                    QuestionNumberLabel.Text =
                        string.Format(Localization.QuestionStepOfCountPattern, Index + 1, Count);
                    QuestionLabel.Text = CurrentQuestionTitle;

                    // Reset for each question so rules from the previous title do not carry over.
                    CurrentQuestionRules = new List<Predicate<int>>();
                    MaxOptionsNum = int.MaxValue;

                    // Matches are read from the raw title; with several rules every predicate is
                    // kept, but the last matching rule sets the label and the cap.
                    foreach (Match ruleCode in Regex.Matches(CurrentQuestion.Title, QuestionRulePattern))
                    {
                        int n = int.Parse(ruleCode.Groups[2].Value);
                        string func = ruleCode.Groups[1].Value;

                        switch (func)
                        {
                            case "=":
                                // "[=3]" caps selection at 3 and requires exactly 3.
                                MaxOptionsNum = n;
                                SelectLabel.Text = string.Format("{0} {1}", Localization.Select, MaxOptionsNum);
                                CurrentQuestionRules.Add(v => v == n);
                                break;
                            case "<":
                                // "[<4]" caps selection at 3 and requires fewer than 4.
                                MaxOptionsNum = n - 1;
                                SelectLabel.Text = string.Format("{0} {1}",  Localization.SelectUpTo, MaxOptionsNum);
                                CurrentQuestionRules.Add(v => v < n);
                                break;
                            case ">":
                                // "[>1]" requires more than 1, so the label reads at least 2; the
                                // cap is left unchanged.
                                CurrentQuestionRules.Add(v => v > n);
                                SelectLabel.Text = string.Format("{0} {1}", Localization.SelectAtLeast, (n+1));
                                break;
                        }
                    }

                    // Checked before the next line adds its rule, so the "as many as you like"
                    // text depends only on the title rules.
                    if (!CurrentQuestionRules.Any())
                        SelectLabel.Text = Localization.SelectAsManyAsYouLike;

                    // Added to every question, so at least one choice is always needed to proceed.
                    CurrentQuestionRules.Add(v => v > 0);

                    var choicesLayout = new StackLayout()
                    {
                        StyleClass = new[] { "ContentLayoutChoicesLayout" },
                        ClassId = "ChoicesLayout",
                    };

                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    // Selected state is mirrored twice: IsSelected on the bound ChoiceModel and a
                    // non-null ClassId on the view, which is what the counts read.
                    tapGestureRecognizer.Tapped += (sender, e) =>
                    {
                        View label = sender as View;
                        // At the cap, taps on unselected choices are ignored while deselecting
                        // still works; with [=2] and two chosen, tapping a third does nothing.
                        if (choicesLayout.Children.Count(x => x.ClassId != null) == MaxOptionsNum && label.ClassId == null)
                            return;
                        Show.OptionsHash.ChoiceModel choiceModel = ((sender as BindableObject).BindingContext as Show.OptionsHash.ChoiceModel);
                        choiceModel.IsSelected = !choiceModel.IsSelected;
                        label.StyleClass = new[] { choiceModel.IsSelected ? "ContentLayoutChoicesLayoutContentViewSelected" : "ContentLayoutChoicesLayoutContentView" };
                        // Toggles the ClassId marker in step with IsSelected so the selected count
                        // stays right.
                        label.ClassId = label.ClassId == null ? "Selected" : null;
                        // Re-checks the rules after each tap so Next and the bottom bar follow the
                        // selection.
                        UpdateNextButtonAvailability(choicesLayout);
                    };

                    // Count-unit questions get a new list of ten unselected choices, "1" to "10",
                    // each time they are rendered.
                    if (Questions[Index].Unit == Show.UnitEnum.Count)
                    {
                        Questions[Index].Options = new Show.OptionsHash()
                        {
                            ChoiceModels = Enumerable.Range(1, 10).Select(i => new Show.OptionsHash.ChoiceModel() { Value = i.ToString() }).ToList()
                        };
                    }

                    // ClassId starts from IsSelected, so choices made earlier still count when the
                    // question is shown again.
                    if (Questions[Index].Options is Show.OptionsHash optionsHash && optionsHash.ChoiceModels != null)
                    {
                        foreach (var choiceModel in optionsHash.ChoiceModels)
                        {
                            choicesLayout.Children.Add(new ContentView()
                            {
                                StyleClass = new[] { choiceModel.IsSelected ? "ContentLayoutChoicesLayoutContentViewSelected" : "ContentLayoutChoicesLayoutContentView" },
                                ClassId = choiceModel.IsSelected ? "Selected" : null,
                                BindingContext = choiceModel,
                                Content = new Label()
                                {
                                    StyleClass = new[] { "ContentLayoutChoicesLayoutContentViewLabel" },
                                    Text = choiceModel.Value,
                                },
                                GestureRecognizers = { tapGestureRecognizer }
                            });
                        }
                    }

                    // Evaluated once before any tap; with nothing selected the v > 0 rule fails,
                    // Next is disabled and the bar fades out.
                    UpdateNextButtonAvailability(choicesLayout);
                    ContentLayout.Children.Add(choicesLayout);
                }
            }
        }

        /// <summary>
        /// Counts views with a non-null ClassId and enables Next only if every rule accepts that
        /// count. The bar fades over 250 ms, and only when crossing between hidden and shown, so
        /// repeated calls do not restart the animation.
        /// </summary>
        protected void UpdateNextButtonAvailability(StackLayout choicesLayout)
        {
            NextButton.IsEnabled = CurrentQuestionRules.All(r =>
                r(choicesLayout.Children.Count(x => x.ClassId != null)));

            if (NextButton.IsEnabled)
            {
                if (BottomLayout.Opacity == 0)
                    BottomLayout.Animate("opacity", d => BottomLayout.Opacity = d, 16, 250);
            }
            else
            {
                if (BottomLayout.Opacity != 0)
                    BottomLayout.Animate("opacity", d => BottomLayout.Opacity = (1 - d), 16, 250);
            }
        }
        
        protected void UpdateBottomButtonsLayout()
        {
            // Welcome and thank-you screens show only the full-width Continue button; question
            // screens show Back, Next and the separator.
            var finish = Index < 0 || Index >= Count;

            ContinueButton.IsVisible = finish;

            BackButton.IsVisible = !finish;
            NextButton.IsVisible = !finish;
            BottomSeparator.IsVisible = !finish;
            
            
            // On the first question Back is transparent rather than hidden, and OnBack also
            // refuses to go below 0.
            BackButton.Opacity = Index > 0 ? 1 : 0;
            
            // The welcome screen reads Continue; the thank-you screen reads the close text.
            ContinueButton.Text = (Index < 0
                ? Localization.Continue
                : Localization.SchedulePage.LinkedClientsSubmenu.Close).ToUpper();
          
            // On the last question Next reads Finish, since the following step is the thank-you
            // screen.
            NextButton.Text = (Index == Count - 1 ? Localization.Finish : Localization.CommitmentPage.Next).ToUpper();
        }

        /// <summary>
        /// Fades the outer layout out and back in over 1000 ms and disables it meanwhile. It
        /// returns after 500 ms, the fully transparent midpoint, so the caller can swap content
        /// while nothing shows. The layout is enabled again by the animation's finish callback.
        /// </summary>
        protected Task BlinkContent()
        {
            OuterLayout.IsEnabled = false;

            var bottomAnim = new Animation();
            bottomAnim.Add(0, .5, new Animation(v => OuterLayout.Opacity = v, 1, 0));
            bottomAnim.Add(.5, 1, new Animation(v => OuterLayout.Opacity = v, 0, 1));
            bottomAnim.Commit(BottomLayout, "bottomAnim", 16, 1000, Easing.CubicInOut,
                (d, b) => OuterLayout.IsEnabled = true);

            return Task.Delay(500);
        }

        /// <summary>
        /// At Index == Count this submits the answers; otherwise it advances one screen, including
        /// from the welcome screen to the first question.
        /// </summary>
        protected async void OnNext()
        {
            if (_isBusy || isQuestionnairePassed)
                return;

            _isBusy = true;

            try
            {
                if (Index == Count)
                {
                    // Builds an unscored benchmark for the current session user and set, dated
                    // today from the local clock.
                    var BenchmarkHash = new Request.BenchmarkHash()
                    {
                        Scored = false,
                        Score = 0,
                        Notes = "",
                        UserId = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentUser.Id,
                        SetId = Confirmation.NormSet.Id,
                        Date = new NodaTime.LocalDate(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day),
                        BenchmarkValues = new List<Api.Models.Serialize.BenchmarkValue.Index>(),
                    };

                    // One value per question in list order, carrying that question's choices; the
                    // numeric value and score stay 0.
                    for (int i = 0; i < Questions.Count; i++)
                    {
                        BenchmarkHash.BenchmarkValues.Add(new Api.Models.Serialize.BenchmarkValue.Index()
                        {
                            NormId = Questions[i].Id,
                            Value = 0,
                            Scored = false,
                            Score = 0,
                            Options = new Api.Models.Serialize.BenchmarkValue.Index.OptionsHash()
                            {
                                Choices = Questions[i].Options.Choices
                            }
                        });
                    }

                    // Set before awaiting the create call so the isQuestionnairePassed check at
                    // the top blocks re-entry while the request runs.
                    if (isQuestionnairePassed)
                        return;

                    isQuestionnairePassed = true;

                    if ((await new BenchmarksController().CreateAsync(new Request
                    {
                        Benchmark = BenchmarkHash,
                    })).StatusCode == App.Platform.Api.StatusCode.Ok)
                    {
                        AcceptEula();
                    }
                    else
                    {
                        isQuestionnairePassed = false;
                    }

                    return;
                }

                // Index is advanced before the blink, so the new screen is built from the new
                // Index at the blink's midpoint.
                ++Index;

                await BlinkContent();

                // Queued to the main thread because UpdateContent rebuilds the UI after an await.
                Device.BeginInvokeOnMainThread(UpdateContent);
            }
            finally
            {
                // Runs on every path, including the early returns, so the buttons never stay
                // locked.
                _isBusy = false;
            }
        }

        /// <summary>
        /// Moves back one question and never below 0, so the welcome screen cannot be reached again
        /// from the questions.
        /// </summary>
        protected async void OnBack()
        {
            if (_isBusy)
                return;

            _isBusy = true;

            try
            {
                if (Index <= 0)
                    return;

                --Index;

                await BlinkContent();
                Device.BeginInvokeOnMainThread(UpdateContent);
            }
            finally
            {
                _isBusy = false;
            }
        }
    }
}
