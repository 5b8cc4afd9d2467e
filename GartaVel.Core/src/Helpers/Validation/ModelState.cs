/*
 * Carries a single validity flag that callers set and read.
 */
namespace GartaVel.Core.Helpers.Validation
{
    public class ModelState
    {
        public bool IsValid { get; set; }
    }
}
