/*
 * Describes a modal alert through a fluent builder and hands it to one shared XAlertView for
 * display. Callers set mode, title, message, optional custom views, a primary button and any
 * number of secondary buttons. They then call Open, or OpenAsync to await the index of the button
 * that closed the alert. One static Configuration applies to every alert; Configure is accepted
 * only before the first Open and ignored afterwards. Close is static and acts on whatever the
 * shared view is showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
    public class Alert
    {
        /// <summary>
        /// The view is created on first use, so HasOpenAlert can check IsValueCreated and avoid
        /// building it just to answer false.
        /// </summary>
        private static readonly Lazy<XAlertView> lazy = new Lazy<XAlertView>(() => XAlertView.Instance);
        internal static XAlertView Instance => lazy.Value;

        /// <summary>
        /// Set by the first Open; from then on Configure is rejected.
        /// </summary>
        private static bool shown = false;

        public enum ButtonType
        {
            Neutral = 0,
            Positive = 1,
            Negative = 2,
        }

        public class Button
        {
			private ButtonType type;
			/// <summary>
			/// Records whether Type was assigned explicitly, because otherwise the default Neutral
			/// could not be told apart from a deliberate Neutral.
			/// </summary>
			internal bool typeSet = false;
			private IButtonView customView = null;

			public Button() { }
			public Button(IButtonView customView)
			{
				this.customView = customView;
				// The lambda reads Handler only when the custom view fires, so a handler assigned
				// after construction is still called.
				this.customView.Actioned += (a, b) => Handler?.Invoke();
			}

            public string Label { get; set; }
			public ButtonType Type { get { return type; } set { type = value; typeSet = true; } }
			public IButtonView CustomView => customView;
			public Action Handler { get; set; }

            public static implicit operator Button(string label)
            {
                // A null label converts to a null button, so a null title leaves the button slot
                // empty instead of adding a button with no label.
                if (label == null)
                    return null;

                return new Button { Label = label };
            }
        }

        public class Configuration
        {
            public float MaximumWidth { get; set; } = 0;
            public Font TitleFont { get; set; } = null;
            public Font MessageFont { get; set; } = null;
            public Font ButtonFont { get; set; } = null;
            public float CornerRadius { get; set; } = 1;
            /// <summary>
            /// An alpha of 102 out of 255 makes the mask about 40 percent opaque.
            /// </summary>
            public Colour MaskColour { get; set; } = Colour.FromARGB(102, 0, 0, 0);
            public Colour BackgroundColour { get; set; } = Colour.FromRGB(255, 255, 255);
            public Colour InfoModeColour { get; set; } = Colour.FromRGB(102, 102, 102);
            public Colour ProgressModeColour { get; set; } = Colour.FromRGB(102, 102, 102);
            public Colour SuccessModeColour { get; set; } = Colour.FromRGB(76, 175, 80);
            public Colour FailureModeColour { get; set; } = Colour.FromRGB(244, 67, 54);
            public Colour InfoModeIconColour { get; set; } = Colour.White;
            public Colour ProgressModeIconColour { get; set; } = Colour.White;
            public Colour SuccessModeIconColour { get; set; } = Colour.White;
            public Colour FailureModeIconColour { get; set; } = Colour.White;
            public Colour TitleTextColour { get; set; } = Colour.Black;
            public Colour MessageTextColour { get; set; } = Colour.Black;
            public float ButtonCornerRadius { get; set; } = 1;
            public float ButtonHeight { get; set; } = 40;
            public Colour NeutralButtonBackgroundColour { get; set; } = Colour.FromRGB(136, 136, 136);
            public Colour NeutralButtonTextColour { get; set; } = Colour.FromRGB(255, 255, 255);
            public Colour PositiveButtonBackgroundColour { get; set; } = Colour.FromRGB(76, 175, 80);
            public Colour PositiveButtonTextColour { get; set; } = Colour.FromRGB(255, 255, 255);
            public Colour NegativeButtonBackgroundColour { get; set; } = Colour.FromRGB(244, 67, 54);
            public Colour NegativeButtonTextColour { get; set; } = Colour.FromRGB(255, 255, 255);
            public bool UppercaseButtonText { get; set; } = true;
        }

        public delegate void CloseHandler(int button);

        private static Configuration globalConfiguration;

        public AlertMode Mode { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public IView TopCustomView { get; set; }
        public IView BottomCustomView { get; set; }

        // The buttons
        private Button primaryButton;
        public Button PrimaryButton
        {
            get { return primaryButton; }
            set
            {
                primaryButton = value;

                // A button whose type was never set becomes Positive here; an explicit Neutral or
                // Negative is kept.
                if (primaryButton != null && !primaryButton.typeSet)
                {
                    primaryButton.Type = ButtonType.Positive;
                }
            }
        }
        private List<Button> secondaryButtons = new List<Button>();
        public Button[] SecondaryButtons
        {
            // Returns a copy, so changing the array does not change the alert; use
            // WithSecondaryButton to append.
            get { return secondaryButtons?.ToArray() ?? new Button[] { }; }
            // Copies the input and treats null as no buttons.
            set { secondaryButtons = new List<Button>(value ?? new Button[] { }); }
        }

        public bool Cancellable { get; set; }
        public static bool HasOpenAlert => lazy.IsValueCreated && lazy.Value != null && ((IAlertView)Instance).IsOpen;

        // Events and callbacks
        public CloseHandler Closed { get; set; }
        internal CloseHandler ClosedAsync { get; set; }

        // Fluent API
        public Alert InMode(AlertMode mode)
        {
            Mode = mode;
            return this;
        }

        public Alert WithTitle(string title)
        {
            Title = title;
            return this;
        }

        public Alert WithMessage(string message)
        {
            Message = message;
            return this;
        }

		public Alert WithTopCustomView(IView topCustomView)
		{
			TopCustomView = topCustomView;
			return this;
		}

		public Alert WithBottomCustomView(IView bottomCustomView)
		{
			BottomCustomView = bottomCustomView;
			return this;
		}

		public Alert WithPrimaryButton(string label)
        {
            return WithPrimaryButton(label, ButtonType.Positive, null);
        }

        public Alert WithPrimaryButton(string label, Action handler)
        {
            return WithPrimaryButton(label, ButtonType.Positive, handler);
        }

        public Alert WithPrimaryButton(string label, ButtonType type)
        {
            return WithPrimaryButton(label, type, null);
        }

        public Alert WithPrimaryButton(string label, ButtonType type, Action handler)
        {
            PrimaryButton = new Button { Label = label, Type = type, Handler = handler };
            return this;
        }

        public Alert WithSecondaryButton(string label)
        {
            // With only a label the button is Neutral, while the overload that also takes a
            // handler makes it Positive.
            return WithSecondaryButton(label, ButtonType.Neutral, null);
        }

        public Alert WithSecondaryButton(string label, Action handler)
        {
            return WithSecondaryButton(label, ButtonType.Positive, handler);
        }

        public Alert WithSecondaryButton(string label, ButtonType type)
        {
            return WithSecondaryButton(label, type, null);
        }

        public Alert WithSecondaryButton(string label, ButtonType type, Action handler)
        {
            secondaryButtons.Add(new Button { Label = label, Type = type, Handler = handler });
            return this;
        }

        public Alert AsCancellable(bool cancellable)
        {
            Cancellable = cancellable;
            return this;
        }

        public Alert WithCloseHandler(CloseHandler handler)
        {
            Closed = handler;
            return this;
        }

        public void Open(Activity fromPresenter)
        {
            if (!shown)
            {
                shown = true;
                // The first Open fills in default settings if Configure was never called, and from
                // then on configuration is closed.
                if (globalConfiguration == null)
                    globalConfiguration = new Configuration();
            }

            // This check runs after the flag is set, so an alert rejected here still blocks later
            // Configure calls.
            if (string.IsNullOrWhiteSpace(Title) && string.IsNullOrWhiteSpace(Message))
                throw new InvalidOperationException("At least one of the Title or Message properties must contain non-empty text.");

            Instance.Open(this, fromPresenter, globalConfiguration);
        }

        public async Task<int> OpenAsync(Activity fromPresenter)
        {
            var tcs = new TaskCompletionSource<int>();
            // TrySetResult ignores a second close callback instead of throwing. The await
            // completes only when ClosedAsync is invoked, so an alert that is never closed leaves
            // the task pending.
            ClosedAsync = (button) => tcs.TrySetResult(button);
            Open(fromPresenter);
            int result = await tcs.Task;
            ClosedAsync = null;
            return result;
        }

        // Close() logic
        public static void Close()
        {
            // The parameterless form waits 10 ms. The double overload takes seconds, so Close(1.5)
            // waits 1500 ms.
            Close(TimeSpan.FromMilliseconds(10));
        }

        public static void Close(double afterDelayInSeconds)
        {
            Close(TimeSpan.FromSeconds(afterDelayInSeconds));
        }

        public static void Close(TimeSpan afterDelay)
        {
            Instance.Close(afterDelay);
        }

        // Configuration
        public static void Configure(Configuration configuration)
        {
            // Either Configure or Open has already run, and the existing settings stay in force.
            if (globalConfiguration != null || shown)
            {
                Log.Warning("Alert.Configure() should only be called once, before any call to Show(). Ignoring this call.");
                return;
            }
            // A null argument throws only while configuration is still open; once the call is
            // ignored above, null passes without error.
            globalConfiguration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }
	}
}
