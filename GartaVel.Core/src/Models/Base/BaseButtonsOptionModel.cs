namespace GartaVel.Core.Models.Base
{
    //Base model that describes the buttons status inside of watch list or alert item
    public abstract class BaseButtonsOptionModel
    {
        //Is buttons visible
        public bool ButtonsVisible { get; set; }
    }
}
