/*
 * Serves client-side data: version strings, item lookup through StaticValues, and conversion of
 * DateTime values between local and server time using ServerTime's scale factor and offset.
 */
namespace SqlAdapter
{
    //Позволяет отдавать данные с клиентского теста для клиента
    public class DataSource : IDataSource
    {
        internal const string ClientVersion = "v. 0.2.15";
        internal static  string GetCurrentClientVersion
        {
            get
            {
                // The " DEV" suffix is added whenever the current IP contains the loopback address
                // as a substring.
                return ClientVersion + (MainController.CurrentIP.Contains("127.0.0.1") ? " DEV" : string.Empty);
            }
        }

        internal static string ServerVersion = "v. 0.2.15";

        public static DataSource Source = new DataSource();

        public Item GetItemByItemName(string itemName)
        {
            return StaticValues.GetItemFromStaticData(itemName);
        }

        public System.DateTime GetCurrentServerTime()
        {
            return GetServerTime(System.DateTime.Now);
        }

        public System.DateTime GetServerTime(System.DateTime dateTimeForConvert)
        {
            System.DateTime date = new System.DateTime();
            // Starts from DateTime tick zero and adds ToServerTime's result multiplied by
            // TicsToMilisekond. The returned ticks therefore equal that product.
            date = date.AddTicks(ServerTime.ToServerTime(dateTimeForConvert.Ticks) * ServerTime.TicsToMilisekond);
            return date;
        }

        public System.DateTime GetLocalTimeFromServerTyme(System.DateTime serverDateTimeForConvert)
        {
            System.DateTime date = new System.DateTime();
            date = date.AddTicks((ToLocalTime(serverDateTimeForConvert.Ticks)) * ServerTime.TicsToMilisekond);
            return date;
        }

        public long ToLocalTime(long time)
        {
            // Works in the reverse direction: ticks are divided by TicsToMilisekond first, with
            // integer division dropping the remainder, and then Offset is subtracted.
            return (time / ServerTime.TicsToMilisekond) - ServerTime.Offset;
        }

    }
}
