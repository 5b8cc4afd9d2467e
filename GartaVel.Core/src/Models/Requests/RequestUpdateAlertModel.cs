using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Requests
{
    //Request model for updating the alert
	public class RequestUpdateAlertModel
    {
		/// <summary>
		/// Alert type
		/// </summary>
		public AlertWhenType AlertWhen { get; set; }

		/// <summary>
		/// Alerted value
		/// </summary>
		public double Value { get; set; }
        /// <summary>
        /// Id of the alert to change.
        /// </summary>
        public long AlertId { get; set; }
    }
}
