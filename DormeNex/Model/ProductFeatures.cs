/*
 * One entry holding a single FeatureName string, shaped like ProductAddionalFeatures.
 */
namespace DormeNex.Model
{
    public class ProductFeatures
    {
        public string FeatureName { get; set; }
    }
}
