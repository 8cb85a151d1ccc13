/*
 * Suggests up to four distinct round amounts for collecting a payment, each at or above the given
 * amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
    public class PaymentHelper
    {
        /// <summary>
        /// Calculates the collect price points.
        /// </summary>
        /// <returns>The collect price points.</returns>
        /// <param name="amount">Amount.</param>
        public static List<int> CalculateCollectPricePoints(decimal amount)
        {
            int[] pricePoints = { 1 , 5, 10, 20, 50, 100 };
            
            var finalPriceList = new List<int>();
            var ceilAmt = (int)Math.Ceiling(amount);

            // Above 90, multiples of 5 are dropped from the candidates.
            if (ceilAmt > 90)
            {
                pricePoints = new int[] { 1, 10, 20, 50, 100 };
            }

            for (int i = 0; i < pricePoints.Length; i++)
            {
                // Stops once four distinct prices have been found.
                if (finalPriceList.Count == 4)
                {
                    break;
                }

                // Ceiling division. For 12.30, ceilAmt is 13, which gives 13, 15, 20, then 20
                // again (a duplicate, so it is skipped) and 50. The loop then stops with [13, 15,
                // 20, 50].
                var multiplier = ceilAmt / (pricePoints[i]);

                if ((ceilAmt % pricePoints[i]) != 0)
                {
                    multiplier = multiplier + 1;
                }

                var nextPrice = multiplier * pricePoints[i];

                if (!finalPriceList.Contains(nextPrice))
                {
                    finalPriceList.Add(nextPrice);
                }
            }

            return finalPriceList;
        }
    }
}
