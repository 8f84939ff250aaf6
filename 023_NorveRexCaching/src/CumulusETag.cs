using System;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;

namespace NorveRex.Caching
{
    public class CumulusETag
    {
        // defined http headers used in ETag construction
        private static string IfNoneMatchHeader = "If-None-Match";
        private static string IfModifiedSinceHeader = "If-Modified-Since";
        private static string ExpiresHeader = "Expires";
        private static string CacheControlHeader = "Cache-Control";
        private static string ETagFieldDelimiter = "&";
        private static string FieldValuesDelimiter = ";";

        /// <summary>
        /// IsValid is used to tell us if there has ever been an etag (request with tags)
        /// on this instance.  Either it was created from building the response headers with
        /// the CachedResource object or from the input request.
        /// </summary>

        public bool IsValid { get; set; }

        private string _entityId;
        public string EntityId
        {
            get { return _entityId; }
            set { _entityId = value; }
        }

        private DateTime _lastModified;
        public DateTime LastModified
        {
            get { return _lastModified; }
            set { _lastModified = value.ToUniversalTime(); }
        }

        public DateTime Expires { get; set; }

        /// <summary>
        /// Expires is set a day in the past so the response is already stale when written.
        /// </summary>
        public CumulusETag(string entityId, DateTime lastModified)
        {
            _entityId = entityId;
            _lastModified = lastModified;

            Expires = DateTime.UtcNow - TimeSpan.FromDays(1);
            IsValid = true;
        }

        /// <summary>
        /// Valid when If-None-Match parses to an id and date, or when If-Modified-Since is present.
        /// </summary>
        public CumulusETag(IncomingWebRequestContext inRequest)
        {
            IsValid = false;

            // First verify ETag content
            string ETagHdr = inRequest.Headers[IfNoneMatchHeader];
            if (ETagHdr != null)
            {
   	            // Strips the surrounding quotes so the header splits into "id&date".
   	            ETagHdr = ETagHdr.TrimStart( "\"".ToCharArray() ).TrimEnd( "\"".ToCharArray() );
                _entityId = ParseETagId( ETagHdr );
                DateTime etagDate = ParseETagDate( ETagHdr );
                _lastModified = etagDate == DateTime.MinValue ? etagDate : etagDate.ToUniversalTime();
                // ParseETagDate never returns MinValue, so in practice this checks only that the
                // id is present.
                if (_entityId != null && _lastModified != DateTime.MinValue)
                {
                    IsValid = true;
                }        
            }

            // And then If-Modified-Since, which we'll use over the Etag time if we have a valid date
            DateTime? headerDate = inRequest.IfModifiedSince;
            // A valid If-Modified-Since overrides the ETag's date and alone makes the tag valid.
            if (headerDate.HasValue) {
                _lastModified = headerDate.Value.ToUniversalTime();
                IsValid = true;
            }

 			Expires = DateTime.UtcNow - TimeSpan.FromDays(1);
        }
        /// <summary>
        /// Format is id&amp;round-trip UTC time, e.g. "42&amp;2010-05-01T12:00:00.0000000Z"; the
        /// constructor that reads requests parses this back.
        /// </summary>
        public override string ToString()
        {
            return _entityId + ETagFieldDelimiter + _lastModified.ToUniversalTime().ToString("o");
        }
       public void WriteToHeader(OutgoingWebResponseContext response)
        {
            response.SetETag( this.ToString() );
            response.LastModified = LastModified; 

            // Hard coded cache control value.
            response.Headers.Add( HttpResponseHeader.CacheControl, "max-age=0, must-revalidate" );

        }

        // The cached resource is valid when the server timestamp is less than
        // delayWidthSeconds past LastModified.
        //
        // The delayWidthSeconds value is an estimate of round trip wall clock time expected
        // to pass between when a GET of content was requested and when the server sent it.
        //
        // This estimate is only used as a heuristic to save a minor (if any) amount of network
        // bandwidth when responding with marginally outdated content.
        //
        public bool CachedResourceIsValid( DateTime serverTimestamp )
        {
            int delayWidthSeconds = 1;
            bool isValid = false;
 
            // Example: LastModified 12:00:00 and serverTimestamp 12:00:00.5 gives 0.5s, under 1s,
            // so valid; a negative difference is also valid.
            TimeSpan timeDifference = serverTimestamp - LastModified;
 
            if ( timeDifference < TimeSpan.FromSeconds(delayWidthSeconds) )
                isValid = true;
 
            return ( isValid );
 
        }

        /// <summary>
        /// Falls back to local now when there is no second field; an unparsable date gives MinValue
        /// because TryParse writes it on failure.
        /// </summary>
        private DateTime ParseETagDate(string ETagHdr)
        {
            DateTime t = DateTime.Now;
            try
            {
                string sDate = ETagHdr.Split(ETagFieldDelimiter.ToArray())[1];
                DateTime.TryParse(sDate, out t);
            } 
            catch (Exception) 
            {
            }

            return t;
        }

        private string ParseETagId(string ETagHdr)
        {
            // Returns the whole header when there is no delimiter.
            return ETagHdr.Split(ETagFieldDelimiter.ToArray())[0];
        }
   }
}
