/*
 * One entry holding a single FeatureName string, shaped like ProductFeatures.
 */
namespace DormeNex.Model
{
    public class ProductAddionalFeatures
    {
        public string FeatureName { get; set; }
    }
}
