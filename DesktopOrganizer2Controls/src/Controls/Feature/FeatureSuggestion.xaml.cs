/*
 * Code-behind for a feature-suggestion form whose Send button validates the view model's message
 * and email and, only if both pass, awaits its Send method.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace DesktopOrganizer2.Controls.Feature
{
    /// <summary>
    /// Interaction logic for FeatureSuggestion.xaml
    /// </summary>
    public partial class FeatureSuggestion : Base.ControlBase
    {
        public FeatureSuggestion()
        {
            InitializeComponent();
        }

        private async void Send_Click(object sender, RoutedEventArgs e)
        {
            ViewModels.Model.FeatureSuggestionViewModel context = (DataContext as ViewModels.Model.FeatureSuggestionViewModel);
            Validation.NoHtmlValidationRule noHtmlValidationRule = new Validation.NoHtmlValidationRule();
            Validation.EmailValidationRule emailValidationRule = new Validation.EmailValidationRule();
            // ValidationResult compares by validity and error content, so == ValidResult is true
            // only for a passing result; a failing field sends nothing and shows nothing here.
            if (noHtmlValidationRule.Validate(context.Message, CultureInfo.CurrentCulture) == ValidationResult.ValidResult 
                && emailValidationRule.Validate(context.Email, CultureInfo.CurrentCulture) == ValidationResult.ValidResult)
            {
                await context.Send();
            }
        }
    }
}
