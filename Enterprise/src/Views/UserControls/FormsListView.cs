/*
 * ListView that builds one cell per item and records, for each item index, its ViewCell and every
 * NextEntry nested in that cell's layouts. Both lists build up in the order SetupContent first
 * sees each index. They are cleared whenever ItemsSource is replaced.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Enterprise.Views.UserControls
{
    public class FormsListView : ListView
    {
        public List<ViewCell> Children { get; set; }
        public List<NextEntry> NextEntries { get; set; }
        /// <summary>
        /// Indices already recorded, so an index set up again adds nothing twice.
        /// </summary>
        HashSet<int> indices;

        public FormsListView() : base(ListViewCachingStrategy.RetainElement)
        {
            ResetChildren();
        }

        void ResetChildren()
        {
            Children = new List<ViewCell>();
            NextEntries = new List<NextEntry>();
            indices = new HashSet<int>();
        }

        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
            if (!indices.Contains(index))
            {
                // The cell must be a ViewCell whose View is a Layout<View>; SetNextEntries casts
                // to both.
                Children.Add(content as ViewCell);
                SetNextEntries(content);
                indices.Add(index);
            }
        }

        void SetNextEntries(Cell content)
        {
            var children = ((content as ViewCell).View as Layout<View>).Children;
            NextEntries.AddRange(GetNextEntryChildren(children));
        }

        /// <summary>
        /// Walks the tree depth-first in child order. A Layout&lt;View&gt; child is searched
        /// recursively; any other child is added only if it is a NextEntry. Returns an empty list
        /// for null or empty input.
        /// </summary>
        public List<NextEntry> GetNextEntryChildren(IList<View> children)
        {
            var list = new List<NextEntry>();
            if(children != null && children.Count > 0)
            {
                foreach (var child in children)
                {
                    if (child is Layout<View>)
                        list.AddRange(GetNextEntryChildren((child as Layout<View>).Children));
                    else if (child is NextEntry)
                        list.Add(child as NextEntry);
                }
            }
            else
            {
                return list;
            }
            return list;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // A new item source starts the collected cells, entries and indices over.
            if (propertyName == ItemsSourceProperty.PropertyName)
            {
                ResetChildren();
            }
        }
    }
}
