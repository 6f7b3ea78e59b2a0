/*
 * Connects the add-data screen's widgets to AddDataViewModel through MvvmCross-style fluent
 * bindings declared in AddBindings. Text views take their captions and labels from view-model
 * strings. Toggle buttons take their selected state from booleans and run commands on click.
 * Several views share the header text color or a single visibility flag. The period, spotting and
 * pregnancy buttons share one command per group, told apart by an enum passed as command
 * parameter, so the view model decides which record changes. Visibility flags are paired with
 * opposite converters so that one group of views appears while another hides.
 */
using Android.Views;
using Android.Widget;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;

namespace DalveVel.Shared.ViewBinders
{
    public class AddDataViewBinder : CoreViewBinder<IAddDataView, AddDataViewModel>
    {
        public AddDataViewBinder(IAddDataView view) : base(view)
        {
        }

        /// <summary>
        /// Each call declares one binding from a view element, or the view itself, to a view-model
        /// member. A view may appear in several calls, one per target property. Without For, the
        /// view's default target is used, such as the text of a TextView or the click of a Button.
        /// </summary>
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IAddDataView, AddDataViewModel> bindingSet)
        {
            bindingSet.Bind<TextView>(this.BindableView.Date)
                      .To(vm => vm.DateLabel);

            // Targets a property of the view itself by its string name. Unlike the expression form
            // used for WeekDays, a rename of that property is not caught by the compiler.
            bindingSet.Bind<IAddDataView>(this.BindableView)
                      .For("ShowTodayButton")
                      .To(vm => vm.ShowTodayButton);

            bindingSet.Bind<TextView>(this.BindableView.HeaderLabel)
                      .To(vm => vm.HeaderLabel);

            bindingSet.Bind<TextView>(this.BindableView.CycleDayNumber)
                      .To(vm => vm.CycleDayNumber);

            bindingSet.Bind<TextView>(this.BindableView.Fertility)
                      .To(vm => vm.FertilityStatus);

            // Date, cycle day and fertility text all follow TagHeaderTextColor, as does the header
            // layout further down, so one view-model color restyles the whole header. The
            // converter turns the view-model color into a native Android color.
            bindingSet.Bind<TextView>(this.BindableView.Date)
                      .For(CustomBindableProperties.ForegroundColor.Invoke())
                      .To(vm => vm.TagHeaderTextColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<TextView>(this.BindableView.CycleDayNumber)
                      .For(CustomBindableProperties.ForegroundColor.Invoke())
                      .To(vm => vm.TagHeaderTextColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<TextView>(this.BindableView.Fertility)
                      .For(CustomBindableProperties.ForegroundColor.Invoke())
                      .To(vm => vm.TagHeaderTextColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<TextView>(this.BindableView.SexCaption)
                      .To(vm => vm.SexText);

            // The intercourse button has its own command and no parameter, unlike the period and
            // spotting buttons below.
            bindingSet.Bind<Button>(this.BindableView.Sex)
                      .To(vm => vm.SetIntercourseCommand);

            // Selected state comes from the view model, so the button shows as on or off according
            // to IntercourseSelected rather than from its own click.
            bindingSet.Bind<Button>(this.BindableView.Sex)
                      .For(CustomBindableProperties.Selected.Invoke())
                      .To(vm => vm.IntercourseSelected);

            bindingSet.Bind<Button>(this.BindableView.LightPeriod)
                      .For(CustomBindableProperties.Selected.Invoke())
                      .To(vm => vm.LightPeriodSelected);

            // All three period buttons and the spotting button run the same SetSymptomCommand. The
            // CommandParameter conversion supplies the enum value, here LightPeriod, so the view
            // model learns which button was pressed. Pairing a button with the wrong enum value
            // would record the wrong symptom.
            bindingSet.Bind<Button>(this.BindableView.LightPeriod)
                      .To(vm => vm.SetSymptomCommand)
                      .WithConversion("CommandParameter", SymptomRecordTypesEnum.LightPeriod);

            bindingSet.Bind<TextView>(this.BindableView.LightPeriodCaption)
                      .To(vm => vm.LightPeriod);

            // Each flow caption has its own text color property, separate from the button's
            // selected state.
            bindingSet.Bind<TextView>(this.BindableView.LightPeriodCaption)
                      .For(CustomBindableProperties.ForegroundColor.Invoke())
                      .To(vm => vm.LightPeriodTextColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<Button>(this.BindableView.MediumPeriod)
                      .For(CustomBindableProperties.Selected.Invoke())
                      .To(vm => vm.MediumPeriodSelected);

            bindingSet.Bind<Button>(this.BindableView.MediumPeriod)
                      .To(vm => vm.SetSymptomCommand)
                      .WithConversion("CommandParameter", SymptomRecordTypesEnum.MediumPeriod);

            bindingSet.Bind<TextView>(this.BindableView.MediumPeriodCaption)
                      .To(vm => vm.MediumPeriod);

            bindingSet.Bind<TextView>(this.BindableView.MediumPeriodCaption)
                      .For(CustomBindableProperties.ForegroundColor.Invoke())
                      .To(vm => vm.MediumPeriodTextColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<Button>(this.BindableView.HeavyPeriod)
                      .For(CustomBindableProperties.Selected.Invoke())
                      .To(vm => vm.HeavyPeriodSelected);

            bindingSet.Bind<Button>(this.BindableView.HeavyPeriod)
                      .To(vm => vm.SetSymptomCommand)
                      .WithConversion("CommandParameter", SymptomRecordTypesEnum.HeavyPeriod);

            bindingSet.Bind<TextView>(this.BindableView.HeavyPeriodCaption)
                      .To(vm => vm.HeavyPeriod);

            bindingSet.Bind<TextView>(this.BindableView.HeavyPeriodCaption)
                      .For(CustomBindableProperties.ForegroundColor.Invoke())
                      .To(vm => vm.HeavyPeriodTextColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<TextView>(this.BindableView.PeriodFlowCaption)
                      .To(vm => vm.PeriodFlowText);

            bindingSet.Bind<TextView>(this.BindableView.SpottingCaption)
                      .To(vm => vm.SpottingText);

            bindingSet.Bind<Button>(this.BindableView.Spotting)
                      .For(CustomBindableProperties.Selected.Invoke())
                      .To(vm => vm.SpottingSelected);

            bindingSet.Bind<Button>(this.BindableView.Spotting)
                      .To(vm => vm.SetSymptomCommand)
                      .WithConversion("CommandParameter", SymptomRecordTypesEnum.Spotting);

            // Hands the whole week-day collection to the view through its WeekDays property, named
            // by expression rather than by string.
            bindingSet.Bind<IAddDataView>(this.BindableView)
                      .For(src => src.WeekDays)
                      .To(vm => vm.WeekDays);

            bindingSet.Bind<TextView>(this.BindableView.PregnancyCaption).To(vm => vm.Pregnancy);

            bindingSet.Bind<Button>(this.BindableView.Positive)
                      .For(CustomBindableProperties.Selected.Invoke())
                      .To(vm => vm.PositivePregnancySelected);

            // Positive and Negative share SetPregnancyCommand and differ only in the pregnancy
            // enum passed as parameter.
            bindingSet.Bind<Button>(this.BindableView.Positive)
                      .To(vm => vm.SetPregnancyCommand)
                      .WithConversion("CommandParameter", SymptomRecordPregnancyTypesEnum.Positive);

            bindingSet.Bind<TextView>(this.BindableView.PositiveCaption).To(vm => vm.Positive);

            bindingSet.Bind<Button>(this.BindableView.Negative)
                      .For(CustomBindableProperties.Selected.Invoke())
                      .To(vm => vm.NegativePregnancySelected);

            bindingSet.Bind<Button>(this.BindableView.Negative)
                      .To(vm => vm.SetPregnancyCommand)
                      .WithConversion("CommandParameter", SymptomRecordPregnancyTypesEnum.Negative);

            bindingSet.Bind<TextView>(this.BindableView.NegativeCaption).To(vm => vm.Negative);

            // The inverted converter makes the fertility text's visibility the opposite of what
            // the plain Visibility converter would give for the same FertilityHidden value.
            bindingSet.Bind<TextView>(this.BindableView.Fertility)
                      .For(CustomBindableProperties.Visibility.Invoke())
                      .To(vm => vm.FertilityHidden)
                      .WithConversion(MvxConverters.InvertedVisibility);

            bindingSet.Bind<LinearLayout>(this.BindableView.TagHeader)
                      .For(CustomBindableProperties.BackgroundColor.Invoke())
                      .To(vm => vm.TagHeaderColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<LinearLayout>(this.BindableView.TagHeader)
                      .For(CustomBindableProperties.ForegroundColor.Invoke())
                      .To(vm => vm.TagHeaderTextColor)
                      .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind<TextView>(this.BindableView.Warning).To(vm => vm.Warning);
            // The same Warning view also gets an accessibility label from WarningIdentifier,
            // separate from its visible text.
            bindingSet.Bind<TextView>(this.BindableView.Warning)
                .For(CustomBindableProperties.AccessibilityLabel.Invoke())
                .To(vm => vm.WarningIdentifier);

            bindingSet.Bind<TextView>(this.BindableView.CloseButton)
                      .To(vm => vm.CloseText);

            // BlockedView and SymptomLayout read the same WarningHidden flag through opposite
            // converters. So for any value of the flag they toggle in opposite directions, and the
            // blocked overlay and the symptom buttons take each other's place.
            bindingSet.Bind<View>(this.BindableView.BlockedView)
                      .For(CustomBindableProperties.Visibility.Invoke())
                      .To(vm => vm.WarningHidden)
                      .WithConversion(MvxConverters.InvertedVisibility);

            bindingSet.Bind<View>(this.BindableView.SymptomLayout)
                      .For(CustomBindableProperties.Visibility.Invoke())
                      .To(vm => vm.WarningHidden)
                      .WithConversion(MvxConverters.Visibility);

            // DeleteWarningLabel uses the plain converter, while the pregnancy information layout,
            // spotting row and pregnancy row below use the inverted one on the same
            // ShowDeleteWarningHidden flag. So the label and those rows toggle in opposite
            // directions.
            bindingSet.Bind<TextView>(this.BindableView.DeleteWarningLabel)
                      .For(CustomBindableProperties.Visibility.Invoke())
                      .To(vm => vm.ShowDeleteWarningHidden)
                      .WithConversion(MvxConverters.Visibility);

            // The custom Click property makes the label tappable, running
            // ShowDeleteWarningAlertCommand.
            bindingSet.Bind<TextView>(this.BindableView.DeleteWarningLabel)
                      .For(CustomBindableProperties.Click.Invoke())
                      .To(vm => vm.ShowDeleteWarningAlertCommand);

            // Binds to a property on the view itself, not a widget. The lambda parameter here is
            // the view even though it is named vm.
            bindingSet.Bind<IAddDataView>(this.BindableView)
                      .For(vm => vm.DeleteWarningText)
                      .To(vm => vm.DeleteCycleWarning);

            bindingSet.Bind<TextView>(this.BindableView.PregnancyIndicatorInformationCaption)
                      .To(vm => vm.PregnancyIndicatorInformation);

            bindingSet.Bind<LinearLayout>(this.BindableView.PregnancyIndicatorInformationLayout)
                      .For(CustomBindableProperties.Visibility.Invoke())
                      .To(vm => vm.ShowDeleteWarningHidden)
                      .WithConversion(MvxConverters.InvertedVisibility);

            bindingSet.Bind<LinearLayout>(this.BindableView.SpottingRow)
            .For(CustomBindableProperties.Visibility.Invoke())
            .To(vm => vm.ShowDeleteWarningHidden)
            .WithConversion(MvxConverters.InvertedVisibility);

            bindingSet.Bind<LinearLayout>(this.BindableView.PregnancyRow)
            .For(CustomBindableProperties.Visibility.Invoke())
            .To(vm => vm.ShowDeleteWarningHidden)
            .WithConversion(MvxConverters.InvertedVisibility);
        }
    }
}
