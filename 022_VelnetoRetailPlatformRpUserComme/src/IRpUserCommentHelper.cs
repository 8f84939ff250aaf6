/*
 * Declares a COM-exposed contract for a user-comment object: ReadInUserComment takes a string path
 * and reports success as a bool, ConstructUserComment returns the built comment as an object, and
 * the properties carry its fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Velneto.RetailPlatform.RpUserCommentHelper
{
    /// <summary>
    /// The fixed Guid is the identity COM clients bind to, so changing it breaks existing
    /// registrations.
    /// </summary>
    [ComVisible(true)]
    [Guid("387394D5-A511-46e4-ADFC-4FD4D040FD55")]
    public interface IRpUserCommentHelper
    {

        bool ReadInUserComment(string imagePath);

        object ConstructUserComment();

        String Version { get; set; }

        String UserCommentReadibleString { get; }

        /// <summary>
        /// Typed as object, these properties reach COM callers as variants, and their underlying
        /// types are not fixed here.
        /// </summary>
        object Guests_COM { get; set; }
        object Subjects_COM { get; set; }
        object GuestEmails_COM { get; set; }
        object Groups_COM { get; set; }
        object CreativeContents_COM { get; set; }
        object Moderated_COM { get; set; }
        object ImageNumber_COM { get; set; }
        object CaptureDateTime_COM { get; set; }
        object DownloadDateTime_COM { get; set; }


        Guid AcquisitionGUID_COM { get; set; }

        String Partner { get; set; }

        String Venue { get; set; }

        String Station { get; set; }

        String Photographer { get; set; }

        String AcquisitionSource { get; set; }

        String Event { get; set; }

        String EventCategory { get; set; }

        String CaptureLocation { get; set; }

    }
}
