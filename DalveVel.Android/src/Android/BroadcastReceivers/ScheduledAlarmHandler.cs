/*
 * Handles an alarm broadcast that carries a LocalNotification serialised as XML in an intent
 * extra. The handler deserialises the notification and passes its title, body and id to a new
 * AndroidLocalNotificationService to show it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using DalveVel.Android.Platform_Specific;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DalveVel.Android.BroadcastReceivers
{
    [BroadcastReceiver(Enabled = true, Label = "Local Notifications Plugin Broadcast Receiver")]
    public class ScheduledAlarmHandler : BroadcastReceiver
    {
        /// <summary>
        /// Whoever schedules the alarm must put the XML under this same extra key.
        /// </summary>
        public const string LocalNotificationKey = "LocalNotification";

        public override void OnReceive(Context context, Intent intent)
        {
            string notificationString = intent.GetStringExtra(LocalNotificationKey);
            AndroidLocalNotificationService.LocalNotification notification = DeserializeNotification(notificationString);

            var notificationService = new AndroidLocalNotificationService();

            // The id is passed through so the shown notification uses the id it was scheduled
            // with.
            notificationService.Show(notification.Title, notification.Body, notification.Id);
        }

        AndroidLocalNotificationService.LocalNotification DeserializeNotification(string notificationString)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AndroidLocalNotificationService.LocalNotification));
            // With DTD processing prohibited and no resolver, the reader rejects document type
            // declarations and does not load external resources.
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (StringReader stringReader = new StringReader(notificationString))
            using (XmlReader xmlReader = XmlReader.Create(stringReader, readerSettings))
            {
                // Deserialize throws InvalidOperationException when the XML does not match the
                // LocalNotification type, and a missing extra makes the StringReader constructor
                // throw.
                return (AndroidLocalNotificationService.LocalNotification)xmlSerializer.Deserialize(xmlReader);
            }
        }
    }
}
