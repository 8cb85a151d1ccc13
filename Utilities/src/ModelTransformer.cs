using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
    /// <summary>
    /// Subclasses convert one item. TransformList applies that conversion to a whole collection.
    /// </summary>
    public abstract class ModelTransformer<M, PM>
    {
        /// <summary>
        /// Transform a model to a presentation model
        /// </summary>
        /// <returns>The presentation model.</returns>
        /// <param name="model">Model.</param>
        public abstract PM Transform(M model);

        /// <summary>
        /// Transforms a list of model, to a list of presentation models
        /// </summary>
        /// <returns>The list.</returns>
        /// <param name="modelList">Model list.</param>
        public List<PM> TransformList(ICollection<M> modelList)
        {
            var returnList = new List<PM>();

            // Output keeps input order and count. An empty input gives an empty list, and a null
            // one throws.
            foreach (var item in modelList)
            {
                returnList.Add(Transform(item));
            }

            return returnList;
        }
    }
}
