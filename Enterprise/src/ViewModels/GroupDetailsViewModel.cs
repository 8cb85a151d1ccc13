/*
 * Wraps one SalesGroupObj as the bindable model of a group details view, together with a fixed
 * list of card labels. The constructor assigns it through the property, so a change notification
 * is raised right away.
 */
using System;
using System.Collections.Generic;
using Enterprise.Models;
using MVVMHelper;
using Utilities.UIHelpers;
using Enterprise.Views;
using Enterprise.Models.Req;
using Enterprise.Models.Rsp;
using Utilities.Extensions;
using static Enterprise.Models.MobileSalesPresentationModel;

namespace Enterprise.ViewModels
{
    class GroupDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Four fixed card labels, kept in this order.
        /// </summary>
        public List<string> cardMoneyValueList = new List<string>{ "Net Sales", "Same Wk LY", "GC Sold $", "Chk Avg" };

        public GroupDetailsViewModel(SalesGroupObj data)
        {
            PresentationModel = data;
        }

        SalesGroupObj presentationModel;
        public SalesGroupObj PresentationModel
        {
            get => presentationModel;
            set
            {
                // PropertyChanged is raised on every assignment, with no check for an equal value.
                presentationModel = value;
                OnPropertyChanged(nameof(PresentationModel));
            }
        }
    }
}
