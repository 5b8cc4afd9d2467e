/*
 * Holds a company's price, change and percent change, any of which may be absent.
 */
namespace GartaVel.Core.Models
{
    public class CompanyInfoModel
    {
        public CompanyInfoModel()
        {
        }
        public double? Price { get; set; }
        public double? Change { get; set; }
        public double? Percent { get; set; }
    }
}
