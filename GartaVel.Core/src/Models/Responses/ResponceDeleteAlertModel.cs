namespace GartaVel.Core.Models.Responses
{ 
    //Server responce model after deleting alert
    public class ResponceDeleteAlertModel
    {
		//Alerts count
		public int AlertsCount { get; set; }
		//Triggered alerts count
		public int TriggeredAlertsCount { get; set; }
		//Notifications count
		public int NotificationsCount { get; set; }
    }
}
