/*
 * Binds the cycle comparison screen to CompareResultsViewModel. Two CompareView controls receive
 * the current and previous cycle collections. The view model's flags decide whether the
 * comparison, an empty-state message or a no-previous-cycles title is shown.
 */
using Android.Views;
using Android.Widget;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Android.CustomControls;

namespace DalveVel.Shared.ViewBinders
{
    public class CompareResultsViewBinder : CoreViewBinder<ICompareResultsView, CompareResultsViewModel>
    {
        public CompareResultsViewBinder(ICompareResultsView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICompareResultsView, CompareResultsViewModel> bindingSet)
        {
            //Current cycles list
            bindingSet.Bind<CompareView>(this.BindableView.CurrentCycle)
                .For(src => src.Cycles)
                .To(vm => vm.CurrentCycles);
            
            // ShowNoCycles drives three views. The current-cycle CompareView and the compare
            // layout use the inverted converter, and the NoCycles view uses the plain one, so the
            // empty-state view and the comparison toggle in opposite directions.
            bindingSet.Bind<CompareView>(this.BindableView.CurrentCycle)
                .For(CustomBindableProperties.Visibility.Invoke())
                .To(vm => vm.ShowNoCycles)
                .WithConversion(MvxConverters.InvertedVisibility);

            //Previous cycles list
            bindingSet.Bind<CompareView>(this.BindableView.PreviousCycles)
                .For(src => src.Cycles)
                .To(vm => vm.PreviousCycles);
            
            // Previous cycles use their own flag, ShowPreviousCycles, rather than ShowNoCycles.
            bindingSet.Bind<CompareView>(this.BindableView.PreviousCycles)
                .For(CustomBindableProperties.Visibility.Invoke())
                .To(vm => vm.ShowPreviousCycles)
                .WithConversion(MvxConverters.Visibility);

            //No cycles label
            bindingSet.Bind<View>(this.BindableView.NoCycles)
                .For(CustomBindableProperties.Visibility.Invoke())
                .To(vm => vm.ShowNoCycles)
                .WithConversion(MvxConverters.Visibility);
            // The empty-state title and caption texts come from the view model alongside the
            // empty-state visibility above.
            bindingSet.Bind<TextView>(this.BindableView.NoCyclesTitle).To(vm => vm.NoCyclesTitle);
            bindingSet.Bind<TextView>(this.BindableView.NoCyclesCaption).To(vm => vm.NoCyclesCaption);
            // NoPreviousCyclesTitle gets its visibility here and its text further down. The two
            // bindings target different properties of the same view.
            bindingSet.Bind<TextView>(this.BindableView.NoPreviousCyclesTitle)
                .For(CustomBindableProperties.Visibility.Invoke())
                .To(vm => vm.ShowNoPreviousCycles)
                .WithConversion(MvxConverters.Visibility);

            //Compare layout
            bindingSet.Bind<View>(this.BindableView.CompareCyclesLayout)
                .For(CustomBindableProperties.Visibility.Invoke())
                .To(vm => vm.ShowNoCycles)
                .WithConversion(MvxConverters.InvertedVisibility);
            
            bindingSet.Bind<TextView>(this.BindableView.NoPreviousCyclesTitle).To(vm => vm.NoPreviousCyclesTitle);
            bindingSet.Bind<TextView>(this.BindableView.CurrentCycleCaption).To(vm => vm.CurrentCycleCaption);
            bindingSet.Bind<TextView>(this.BindableView.PreviousCyclesCaption).To(vm => vm.PreviousCyclesCaption);
        }
    }
}
