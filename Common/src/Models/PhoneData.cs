/*
 * Phone entry for display, with a label, the raw number, a call icon and a formatted number.
 */
using System.Drawing;
using Common.Properties;

namespace Common.Models
{
    public class PhoneData
    {
        public string Description{ get; set; }
        public string PhoneNumberRaw{ get; set; }
        public Bitmap CallIcon
        {

            get { return Resources.call; }
        }

        public string FormattedPhoneNumber
        {
            get
            {
                // A null or empty raw number gives an empty string without calling FormatPhone.
                if (string.IsNullOrEmpty(PhoneNumberRaw))
                {
                    return string.Empty;
                }
                return PhoneNumberRaw.FormatPhone();
            }
        }
    }
}
