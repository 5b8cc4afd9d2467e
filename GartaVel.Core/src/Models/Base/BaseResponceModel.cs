namespace GartaVel.Core.Models.Base
{
    //Base response model for server response
    public class BaseResponceModel
    {
        //Has error
        public bool HasError { get; set; }

        //Message from BD of error
        public string Message { get; set; }
    }
}
