using System;
namespace GartaVel.Core.Models.ResponseModels
{ 
	//Model for service response with generic type
	public class ServiceResponseModel<T>
    {
        //Model object
		public T Object { get; set; }

		//Exeption
		public Exception Exception { get; set; }

		//Has errors
		public bool HasErrors { get; set; }
    }
}
