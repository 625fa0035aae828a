/*
 * Named limits on how many features to fetch, where each value equals its count and Unlimited uses
 * -1.
 */
using System.ComponentModel.DataAnnotations;

namespace Core.Layers.DataProviders
{
    public enum MaximumFeatures
    {
        [Display(Name = "5000")]
        L5000 = 5000,

        [Display(Name = "10000")]
        L10000 = 10000,

        [Display(Name = "25000")]
        L25000 = 25000,

        [Display(Name= "50000")]
        L50000 = 50000,

        /// <summary>
        /// Negative marker rather than a count.
        /// </summary>
        Unlimited = -1
    }
}
