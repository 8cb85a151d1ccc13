/*
 * Holds the labor-by-type report. The constructor starts the service call for the date range and
 * stores, and passes that task to the CLEViewModel base. InitializeBindableProperties here does
 * nothing. SelectedModel only serves as a selection target that always resets.
 */
using static Enterprise.Services.Service;
using System;
using System.Collections.Generic;
using Enterprise.Utils.ModelTransformers;
using MVVMHelper;
using Enterprise.Models;

namespace Enterprise.ViewModels.ReportViewModels
{  
    sealed class LaborBreakdownViewModel : CLEViewModel<LaborPresentationModel>
    {
        public LaborBreakdownViewModel(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers) : base(App.Service.GetLaborByTypeAsync(startDate, endDate, storeNumbers))
        {
        }

        LaborPresentationModel.LaborObj selectedModel;
        public LaborPresentationModel.LaborObj SelectedModel
        {
            get
            {
                return selectedModel;
            }
            // The assigned value is discarded and the field is only ever set to null, so the
            // getter always returns null after any set.
            set
            {
                // Forces update on property since OnPropertyChanged only populates on value change
                selectedModel = null;
                OnPropertyChanged(nameof(SelectedModel));
            }
        }

        protected override void InitializeBindableProperties(LaborPresentationModel data)
        {
        }
    }
}
