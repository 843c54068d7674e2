using System;

namespace Torritix.PrintStand.Mobile.Presentation
{
    /// <summary>
    /// Objects of this class are the model for the objects that
    /// come from the Push Notification Services.
    /// </summary>
    public class PushNotificationMessage
    {
        /// <summary>
        /// Message type
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        /// JSon
        /// </summary>
        public string MessageContent { get; set; }

        /// <summary>
        /// DateTime
        /// </summary>
        public DateTime ReceiveTime { get; set; }

        /// <summary>
        /// Operator equals
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool operator ==(PushNotificationMessage first, PushNotificationMessage second)
        {
            // The casts to object make these null checks compare references instead of calling
            // this operator again. Two nulls are equal; otherwise the result is false whenever
            // either side is null.
            if ((object)first == (object)second)
                return true;
            if ((object)second != null)
                if ((object)first != null)
                    if ((first.MessageType == second.MessageType) &&
                        (first.MessageContent == second.MessageContent))
                    {
                        // The gap must be strictly under one second, in either order: 0.9 s apart
                        // matches, exactly 1.0 s does not.
                        if (Math.Abs((first.ReceiveTime - second.ReceiveTime).TotalSeconds) < 1)
                            return true;
                    }
            return false;
        }

        /// <summary>
        /// Operator not equals
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool operator !=(PushNotificationMessage first, PushNotificationMessage second)
        {
            // Defined through == so both operators always agree.
            return !(first == second);
        }

    }

}
