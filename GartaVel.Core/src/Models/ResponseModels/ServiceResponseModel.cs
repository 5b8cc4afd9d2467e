using System;

namespace GartaVel.Core.Models.ResponseModels
{ 
    //Model for service responce without generic type
	public class ServiceResponseModel
    {
        //Exeption
        public Exception Exception { get; set; }

		//Has errors
        public bool HasErrors { get; set; }
    }
}
