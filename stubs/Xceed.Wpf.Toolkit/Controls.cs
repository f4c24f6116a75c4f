// Stands for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), which the package registry does not
// serve: the three input controls the configuration program uses, as text boxes that parse what
// is typed into their value.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A time of day typed as HH:mm; Value is null while the text is no time.
    /// </summary>
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(TimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TimePicker)d).ShowValue()));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            DateTime time;
            DateTime? value = DateTime.TryParseExact(Text, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time) ? time : (DateTime?)null;
            if (value != Value)
                Value = value;
        }

        private void ShowValue()
        {
            string strText = Value.HasValue ? Value.Value.ToString("HH:mm", CultureInfo.InvariantCulture) : "";
            // A null Value leaves the typed text in place in this stub, unlike the toolkit's
            // TimePicker, which then shows empty text.
            if (Text != strText && Value.HasValue)
                Text = strText;
        }
    }

    /// <summary>
    /// A decimal number; Value is null while the text is no number.
    /// </summary>
    public class DecimalUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal?), typeof(DecimalUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DecimalUpDown)d).ShowValue()));

        public decimal? Value
        {
            get { return (decimal?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            decimal dValue;
            // Any decimal is taken as typed: this stub has no Minimum, Maximum or Increment and no
            // spin buttons, all of which the toolkit's DecimalUpDown has.
            decimal? value = decimal.TryParse(Text, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue) ? dValue : (decimal?)null;
            if (value != Value)
                Value = value;
        }

        private void ShowValue()
        {
            if (Value.HasValue && Text != Value.Value.ToString(CultureInfo.InvariantCulture))
                Text = Value.Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A colour typed by name or as #AARRGGBB; SelectedColorChanged follows every change.
    /// </summary>
    public class ColorPicker : TextBox
    {
        /// <summary>
        /// Here a colour is chosen only by typing it, whereas the toolkit's ColorPicker opens a
        /// drop-down palette.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            try
            {
                Color color = (Color)ColorConverter.ConvertFromString(Text);
                if (color != SelectedColor)
                    SelectedColor = color;
            }
            catch (FormatException)
            {
            }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            if (picker.Text != e.NewValue.ToString() && !picker.IsKeyboardFocusWithin)
                picker.Text = e.NewValue.ToString();
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }
    }
}
