/*
 * Holds a company's symbol and name for selection lists.
 */
namespace GartaVel.Core.Models
{
    public class SelectCompanyItemModel
    {
        public string Name { get; set; }

        public string Symbol { get; set; }

        public override string ToString()
        {
            // A name of exactly "0" is dropped, so Symbol "ABC" gives "ABC" plus three spaces.
            var companyName = Name.Length == 1 && Name == "0" ? string.Empty : Name;
            return Symbol + "   " + companyName;
        }
    }
}
