/*
 * Reads and writes a block of XML-style metadata stored with an image, mapping each XML element to
 * a typed, nullable property and back. Reading works in stages. The value is fetched through
 * MetadataReaderHelper as a string of space-separated decimal bytes. It is decoded according to
 * its 8-byte character-code header, and the header is cut off. The Version element is then found,
 * and the parser for that version walks the XML and fills the properties. Writing goes the other
 * way: ConstructUserComment picks the builder for Version (falling back to 1.3), joins one element
 * per non-empty property, and returns ASCII bytes with the header prepended. The _COM properties
 * adapt lists, nullables and the Guid for COM callers. State lives in the properties between
 * calls, and parsers only overwrite fields whose elements are present, so a reused instance
 * carries earlier values forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Xml;

using System.Runtime.InteropServices;

using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RpCommonCode;

namespace Velneto.RetailPlatform.RpUserCommentHelper
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients get no generated class interface and reach the
    /// members through IRpUserCommentHelper. The Guid attribute fixes the class id used for COM
    /// registration, so changing it breaks clients registered against the old id.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("036867F6-0FC0-31F7-A7A2-096B2DD1A039")]
    public class RpUserCommentHelper : IRpUserCommentHelper
    {
        #region Constants and Enumerations
        /// <summary>
        /// Highest format this class parses and builds. It is the "1.3" case label in both version
        /// switches, and ConstructUserComment assigns it when Version is null or unrecognized. A
        /// new value needs its own parser and builder pair to be reachable.
        /// </summary>
        private const string CURRENT_VERSION = "1.3";
        /// <summary>
        /// Header kinds recognized in the first 8 bytes of a stored value. Only ASCII and UNICODE
        /// can be written by ConvertStringToByteArray. JIS throws NotSupportedException on both
        /// read and write. UNDEFINED throws on write, and on read it returns the input text
        /// unchanged.
        /// </summary>
        private enum CharacterCode
        {
            ASCII, JIS, UNICODE, UNDEFINED
        }

        /// <summary>
        /// Joins the items of a list property into one element's text and splits it back. An item
        /// that itself contains this character comes back as two items after a round trip. Empty
        /// items are dropped when reading.
        /// </summary>
        private const char SEPARATOR = ',';
        /// <summary>
        /// Key handed to MetadataReaderHelper.GetMetadataItem by ReadInUserComment. The value
        /// returned is expected as space-separated decimal byte values, not as text.
        /// </summary>
        private const string USERCOMMENT_KEY = "SceneContent.UserComment.UserComment";

        //UserComment element names
        private const string ROOT_ELEMENT_NAME = "UserComment";
        /// <summary>
        /// Looked up by ExtractVersion before any parser runs, and written first by every builder.
        /// The element-name constants are shared by the parsers and builders, so renaming one makes
        /// values already stored under the old name get skipped on read.
        /// </summary>
        private const string VERSION_NAME = "Version";
        private const string MODERATED_NAME = "Moderated";
        private const string GUESTS_NAME = "Guests";
        private const string SUBJECTS_NAME = "Subjects";
        private const string IMAGE_NUMBER_NAME = "ImageNumber";
        private const string CAPTURE_DATE_TIME_NAME = "CaptureDateTime";
        private const string PARTNER_NAME = "Partner";
        private const string VENUE_NAME = "Venue";
        private const string STATION_NAME = "Station";
        private const string PHOTOGRAPHER_NAME = "Photographer";
        private const string ACQUISITION_SOURCE_NAME = "AcquisitionSource";
        private const string ACQUISITION_GUID_NAME = "AcquisitionGUID";
        private const string GUEST_EMAILS_NAME = "GuestEmails";
        private const string GROUPS_NAME = "Groups";
        private const string EVENT_NAME = "Event";
        private const string EVENT_CATEGORY_NAME = "EventCategory";
        private const string CAPTURE_LOCATION_NAME = "CaptureLocation";
        private const string DOWNLOAD_DATE_TIME_NAME = "DownloadDateTime";
        private const string CREATIVE_CONTENT_NAME = "CreativeContents";
        private const string SCORINGDATA_NAME = "ScoringData";
        private const string GUESTNAME_NAME = "GuestNames";
        private const string ROYALTY_NAME = "RoyaltyNames";
        private const string VEHICLE_NAME = "Vehicle";
        private const string PURCHASED_NAME = "Purchased";
        private const string GEOLOCATION_NAME = "GeoLocation";
        private const string GEOLONGITUDE_NAME = "GeoLongitude";
        private const string GEOLATITUDE_NAME = "GeoLatitude";
        private const string FULLSIZEVIDEOURL_NAME = "FullSizeVideoUrl";
        private const string MOBILEVIDEOURL_NAME = "MobileVideoUrl";
        private const UInt32 USER_COMMENT = 0x9286;
        #endregion

        #region Variables

       /// <summary>
       /// Created in the constructor. Every failure on the read path is reported here instead of
       /// being thrown to the caller.
       /// </summary>
       private LoggingHelper _log = null;

       /// <summary>
       /// Eight-byte headers compared byte for byte with the first 8 bytes of a stored value. The
       /// ASCII and UNICODE ones are also prepended on write. Each must stay exactly 8 bytes long,
       /// because the read path copies 8 bytes and the caller cuts 8 characters.
       /// </summary>
       private byte[] ASCII_CHARACTER_CODE = { 0x41, 0x53, 0x43, 0x49, 0x49, 0x00, 0x00, 0x00 };
       private byte[] JIS_CHARACTER_CODE = { 0x4A, 0x49, 0x53, 0x00, 0x00, 0x00, 0x00, 0x00 };
       private byte[] UNICODE_CHARACTER_CODE = { 0x55, 0x4E, 0x49, 0x43, 0x4F, 0x44, 0x45, 0x00 };
       private byte[] UNDEFINED_CHARACTER_CODE = {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};

        #endregion

        #region Properties

        /// <summary>
        /// Full decoded text including the 8-character header. ReadInUserComment sets it as soon as
        /// decoding succeeds, even if the XML parse afterwards fails. Only this class or a subclass
        /// can replace it.
        /// </summary>
        public string UserCommentReadibleString { get; protected set; }


        /// <summary>
        /// Selects both the parser in ReadInUserComment and the builder in ConstructUserComment.
        /// ReadInUserComment overwrites it with the Version element's text, or with an empty string
        /// when no such element is found.
        /// </summary>
        public string Version { get; set; }


        /// <summary>
        /// Null means the element is left out when building. When reading, a missing element leaves
        /// the current value in place rather than resetting it to null.
        /// </summary>
        public bool? Moderated { get; set; }


        /// <summary>
        /// Written as one comma-joined element. Null and an empty list both produce no element, and
        /// Guests_COM exposes the list to COM as an array.
        /// </summary>
        public List<string> Guests { get; set; }


        public List<string> Subjects { get; set; }


        public int? ImageNumber { get; set; }


        /// <summary>
        /// Written with DateTime.ToString() and read with DateTime.Parse, both using the current
        /// culture. A value written under one culture may parse to a different date, or fail, under
        /// another.
        /// </summary>
        public DateTime? CaptureDateTime { get; set; }


        public string Partner { get; set; }


        public string Venue { get; set; }


        public string Station { get; set; }


        public string Photographer { get; set; }


        public string AcquisitionSource { get; set; }


        /// <summary>
        /// Written in the default Guid string form and read back through the Guid(string)
        /// constructor. The non-nullable COM view is AcquisitionGUID_COM.
        /// </summary>
        public Guid? AcquisitionGUID { get; set; }


        public List<string> GuestEmails { get; set; }


        public List<string> Groups { get; set; }


        public string Event { get; set; }


        public string EventCategory { get; set; }

        public string CaptureLocation { get; set; }


        /// <summary>
        /// Formatted and parsed under the same current-culture rules as CaptureDateTime.
        /// </summary>
        public DateTime? DownloadDateTime { get; set; }


        public List<string> CreativeContents { get; set; }


        public List<string> ScoringData { get; set; }


        public List<string> GuestNames { get; set; }


        public List<string> RoyaltyNames { get; set; }


        /// <summary>
        /// Only the 1.2 and 1.3 parsers and builders handle this field and the purchase and geo
        /// fields that follow it.
        /// </summary>
        public string Vehicle { get; set; }


        public List<string> Purchased { get; set; }


        public string GeoLocation { get; set; }

        /// <summary>
        /// decimal.ToString and decimal.Parse use the current culture. The decimal separator
        /// written must therefore match the one the reading culture expects, or the parsed number
        /// can differ or fail.
        /// </summary>
        public decimal? GeoLongitude { get; set; }


        public decimal? GeoLatitude { get; set; }


        /// <summary>
        /// Handled only by the 1.3 parser and builder. If Version is 1.0, 1.1 or 1.2 when
        /// ConstructUserComment runs, this and MobileVideoUrl are not written.
        /// </summary>
        public string FullSizeVideoUrl { get; set; }


        public string MobileVideoUrl { get; set; }
        #endregion

        #region Public Functions

        /// <summary>
        /// Only sets up the logger, so every property starts null. Calling ConstructUserComment on
        /// a fresh instance sets Version to 1.3 and yields just the root element wrapping a Version
        /// element.
        /// </summary>
        public RpUserCommentHelper()
        {
            _log = new LoggingHelper("RpUserCommentHelper");
        }


        /// <summary>
        /// Returns true when decoding succeeded and a known version's parser ran. It returns false
        /// on any thrown exception or an unrecognized version. Failures of single elements inside a
        /// parser are logged and skipped, so true does not mean every field parsed. Example:
        /// missing metadata gives "" from ReadMetadataVelneto, the byte parse of "" throws
        /// FormatException, and the catch returns false.
        /// </summary>
        public bool ReadInUserComment(string imagePath)
        {
            bool result = true;

            // One try covers fetching, decoding and parsing. A header shorter than 8 bytes, a bad
            // byte token, a JIS header, or malformed markup met before the Version element all
            // become a false result plus a log entry.
            try
            {
                
                //read in UserComment metadata
                var userComment = ReadMetadataVelneto(USERCOMMENT_KEY, imagePath);
                
                //convert byte array string to string format based on character code
                UserCommentReadibleString = ConvertUserCommentByteArrayStringToString(userComment);


                //parse UserComment metadata
                //remove character code from UserCommentReadibleString

                string userCommentTextExcludingCharacterCode = UserCommentReadibleString.Substring(8);

                //find Version
                Version = ExtractVersion(userCommentTextExcludingCharacterCode);

                //use xmlfiles to parse data
                var stringReader =
                      new StringReader(userCommentTextExcludingCharacterCode);
              
                // A fresh reader over the same text is needed because ExtractVersion consumed its
                // own. This one starts again at the beginning for the full parse.
                var xmlTextReader =
                      new XmlTextReader(stringReader);
                // With no resolver, DTDs or external entities referenced in the comment text are
                // not fetched while reading.
                xmlTextReader.XmlResolver = null;

                #region parse UserComment metadata
                // Each newer parser accepts every element name the older ones do, plus its own
                // additions. A version's own parser therefore reads everything its builder writes.
                switch (Version)
                {
                    case "1.0":
                        ParseUserCommentV1_0(xmlTextReader);
                        break;
                    case "1.1":
                        ParseUserCommentV1_1(xmlTextReader);
                        break;
                    case "1.2":
                        ParseUserCommentV1_2(xmlTextReader);
                        break;
                    case CURRENT_VERSION:
                        ParseUserCommentV1_3(xmlTextReader);
                        break;
                    // An empty Version, meaning no Version element was found, also lands here. The
                    // remaining properties keep whatever values they had before the call.
                    default:
                        result = false;
                        _log.LogErr("UserComment Version not recognized.  Reading UserComment metadata aborted.");
                        break;
                }
                #endregion //parse UserComment metadata
            }
            catch(Exception ex)
            {
                // If the exception came before Version was reassigned, Version and all other
                // properties keep their values from any previous read. UserCommentReadibleString
                // is unchanged too if decoding itself failed.
                result = false;
                // Logged at info level, unlike the unknown-version branch, which uses LogErr.
                _log.LogInfo("Unable to read/parse UserComment metadata. "+ ex.Message);
            }

            return result;
        }

        /// <summary>
        /// construct User Comment
        /// </summary>
        public object ConstructUserComment()
        {
            String userComment = "";

            // Dispatches on the current Version, so a comment read in as 1.1 is written back in
            // the 1.1 layout and any 1.2 or 1.3 fields set on it are not written.
            switch (Version)
            {
                case "1.0":
                    userComment = ConstructUserCommentV1_0();
                    break;
                case "1.1":
                    userComment = ConstructUserCommentV1_1();
                    break;
                case "1.2":
                    userComment = ConstructUserCommentV1_2();
                    break;
                case CURRENT_VERSION:
                    userComment = ConstructUserCommentV1_3();
                    break;
                default:
                    // Version is assigned before building so that the Version element inside the
                    // output says 1.3. A later ReadInUserComment of this output then picks the 1.3
                    // parser. Example: Version "2.0" becomes "1.3", and the output contains
                    // <Version>1.3</Version>.
                    Version = CURRENT_VERSION;
                    userComment = ConstructUserCommentV1_3();
                    break;
            }

            // Always encoded with the ASCII header. ASCIIEncoding turns characters outside ASCII
            // into '?', so such names do not survive a round trip. The byte array is returned as
            // object so COM receives it as a variant.
            object iComboArray = ConvertStringToByteArray(userComment, CharacterCode.ASCII);

            return iComboArray;
        }

        /// <summary>
        /// COM view of Guests. The getter copies the list into a new string[] and throws if Guests
        /// is null. The setter accepts only a string[]: any other type throws InvalidCastException,
        /// and null throws from Count(). It builds a fresh list, so later changes to the caller's
        /// array do not reach Guests.
        /// </summary>
        public object Guests_COM
        {
            get
            {
                return Guests.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                // Count() is evaluated on every pass, but string[] answers it without enumerating.
                // The copy keeps order, empty strings and duplicates. ConvertCSVToList only drops
                // empty strings later, when the list is written and read back.
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                Guests = result;
            }
        }

        /// <summary>
        /// Same copy-in, copy-out adapter as Guests_COM, applied to Subjects. It has the same null
        /// and type preconditions.
        /// </summary>
        public object Subjects_COM
        {
            get
            {
                return Subjects.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                Subjects = result;
            }
        }

        /// <summary>
        /// Same array adapter, applied to GuestEmails. The getter throws while GuestEmails is still
        /// null.
        /// </summary>
        public object GuestEmails_COM
        {
            get
            {
                return GuestEmails.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                GuestEmails = result;
            }
        }

        /// <summary>
        /// Same array adapter, applied to Groups.
        /// </summary>
        public object Groups_COM
        {
            get
            {
                return Groups.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                Groups = result;
            }
        }

        /// <summary>
        /// Same array adapter, applied to CreativeContents.
        /// </summary>
        public object CreativeContents_COM
        {
            get
            {
                return CreativeContents.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                CreativeContents = result;
            }
        }

        /// <summary>
        /// The getter boxes the bool?, so an unset value reaches COM as null. The setter unboxes
        /// and accepts only null or a boxed bool. Any other boxed type, such as an int, throws
        /// InvalidCastException rather than being converted.
        /// </summary>
        public object Moderated_COM
        {
            get
            {
                return Moderated;
            }
            set
            {
                Moderated = (bool?)value;
            }
        }

        /// <summary>
        /// The cast accepts only a boxed int or null. A boxed short or long coming from a COM
        /// variant throws InvalidCastException instead of being widened or narrowed.
        /// </summary>
        public object ImageNumber_COM
        {
            get
            {
                return ImageNumber;
            }
            set
            {
                ImageNumber = (int?)value;
            }
        }

        /// <summary>
        /// Accepts only a boxed DateTime or null; other variant types throw InvalidCastException.
        /// </summary>
        public object CaptureDateTime_COM
        {
            get
            {
                return CaptureDateTime;
            }
            set
            {
                CaptureDateTime = (DateTime?)value;
            }
        }

        /// <summary>
        /// Same unboxing rule as CaptureDateTime_COM, applied to DownloadDateTime.
        /// </summary>
        public object DownloadDateTime_COM
        {
            get
            {
                return DownloadDateTime;
            }
            set
            {
                DownloadDateTime = (DateTime?)value;
            }
        }

        /// <summary>
        /// Exposed as a non-nullable Guid, so an unset AcquisitionGUID reads as the Guid
        /// constructed on the next line. The setter always stores a value, so once the property is
        /// set through COM it is never null again.
        /// </summary>
        public Guid AcquisitionGUID_COM
        {
            get
            {
                Guid guid = new Guid("00000000-0000-0000-0000-000000000000");//blank Guid
                // The fallback is replaced only when a value has actually been read or set.
                if (AcquisitionGUID != null)
                    guid = (Guid)AcquisitionGUID;

                return guid;
            }
            set
            {
                AcquisitionGUID = (Guid?)value;
            }
        }

        /// <summary>
        /// Same array adapter as Guests_COM, applied to ScoringData.
        /// </summary>
        public object ScoringData_COM
        {
            get
            {
                return ScoringData.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                ScoringData = result;
            }
        }

        /// <summary>
        /// Same array adapter, applied to RoyaltyNames.
        /// </summary>
        public object RoyaltyNames_COM
        {
            get
            {
                return RoyaltyNames.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                RoyaltyNames = result;
            }
        }

        /// <summary>
        /// Same array adapter, applied to GuestNames.
        /// </summary>
        public object GuestNames_COM
        {
            get
            {
                return GuestNames.ToArray();
            }
            set
            {
                List<string> result = new List<string>();
                for (int i = 0; i < ((string[])value).Count(); i++)
                {
                    result.Add(((string[])value)[i]);
                }
                GuestNames = result;
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Walks every node. On each start tag whose name is one of the 1.0 field names, it steps
        /// one node further and, if that node is text, converts it into the property. The root,
        /// Version and any unknown element fall through the switch. Malformed markup met by the
        /// loop's own Read escapes to ReadInUserComment's catch.
        /// </summary>
        private void ParseUserCommentV1_0(XmlTextReader xmlTextReader)
        {
            while (xmlTextReader.Read())
            {
                // Only start tags are acted on. Text, end tags and whitespace nodes are passed
                // over by the loop.
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    // A try per element means a bad value, such as ImageNumber "abc" throwing
                    // FormatException, is logged and the walk goes on with the next element.
                    try
                    {
                        // Matching is exact and case-sensitive against the constants, so <guests>
                        // would be ignored.
                        switch (xmlTextReader.Name)
                        {

                            case MODERATED_NAME:
                                // Moves from the start tag to its content. For an empty element
                                // the next node is not text, so the property keeps its earlier
                                // value.
                                xmlTextReader.Read();
                                // CDATA content is a different node type than Text, so a value
                                // wrapped in CDATA is ignored.
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Moderated = bool.Parse(xmlTextReader.Value);
                                break;
                            // The whole list is replaced by the split result; for example "a,,b"
                            // becomes ["a","b"].
                            case GUESTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Guests = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case SUBJECTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Subjects = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            // int.Parse uses the current culture. A value outside the int range
                            // throws OverflowException, which the catch below logs.
                            case IMAGE_NUMBER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    ImageNumber = int.Parse(xmlTextReader.Value);
                                break;
                            // Parsed with the current culture, matching how the builders format
                            // it.
                            case CAPTURE_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case PARTNER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Partner = xmlTextReader.Value;
                                break;
                            case VENUE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Venue = xmlTextReader.Value;
                                break;
                            case STATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Station = xmlTextReader.Value;
                                break;
                            case PHOTOGRAPHER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Photographer = xmlTextReader.Value;
                                break;
                            case ACQUISITION_SOURCE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionSource = xmlTextReader.Value;
                                break;
                            // The Guid constructor throws FormatException on text it cannot read.
                            // The catch below logs it, and AcquisitionGUID keeps its previous
                            // value.
                            case ACQUISITION_GUID_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionGUID = new Guid(xmlTextReader.Value);
                                break;
                            case GUEST_EMAILS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GuestEmails = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case GROUPS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Groups = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case EVENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Event = xmlTextReader.Value;
                                break;
                            case EVENT_CATEGORY_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    EventCategory = xmlTextReader.Value;
                                break;
                            case CAPTURE_LOCATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureLocation = xmlTextReader.Value;
                                break;
                            case DOWNLOAD_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    DownloadDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case CREATIVE_CONTENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CreativeContents = ConvertCSVToList(xmlTextReader.Value);
                                break;

                        }
                    }
                    catch (Exception e)
                    {
                        // The exception is swallowed so the remaining elements are still read.
                        // Only the property whose element failed is left unchanged.
                        _log.LogErr("Error occured when parsing user comment 1.0 attibute '" + xmlTextReader.Name + "'. :", e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the 1.0 layout by string concatenation: the root start tag, one element per 1.0
        /// field in a fixed order, then the root end tag. A field is omitted when its value is null
        /// or empty, and no XML declaration or whitespace is added. Example: Version "1.0" and
        /// Guests ["a","b"], with everything else null, gives
        /// &lt;UserComment&gt;&lt;Version&gt;1.0&lt;/Version&gt;&lt;Guests&gt;a,b&lt;/Guests&gt;&lt;/UserComment&gt;.
        /// </summary>
        private string ConstructUserCommentV1_0()
        {
            // ConvertStringToXML escapes each value, so characters such as & or < in a field are
            // written as entities and parse back to the original text.
            string userComment =
                  "<" + ROOT_ELEMENT_NAME + ">" +
                  ConvertStringToXML(VERSION_NAME, Version == null ? "" : Version) +
                  ConvertStringToXML(MODERATED_NAME, Moderated == null ? "" : ((bool)Moderated).ToString()) +
                  ConvertStringToXML(GUESTS_NAME, ConvertListToCSV(Guests)) +
                  ConvertStringToXML(SUBJECTS_NAME, ConvertListToCSV(Subjects)) +
                  ConvertStringToXML(IMAGE_NUMBER_NAME, ImageNumber == null ? "" : ((int)ImageNumber).ToString()) +
                  ConvertStringToXML(CAPTURE_DATE_TIME_NAME, CaptureDateTime == null ? "" : ((DateTime)CaptureDateTime).ToString()) +
                  ConvertStringToXML(PARTNER_NAME, Partner == null ? "" : Partner) +
                  ConvertStringToXML(VENUE_NAME, Venue == null ? "" : Venue) +
                  ConvertStringToXML(STATION_NAME, Station == null ? "" : Station) +
                  ConvertStringToXML(PHOTOGRAPHER_NAME, Photographer == null ? "" : Photographer) +
                  ConvertStringToXML(ACQUISITION_SOURCE_NAME, AcquisitionSource == null ? "" : AcquisitionSource) +
                  ConvertStringToXML(ACQUISITION_GUID_NAME, AcquisitionGUID == null ? "" : ((Guid)AcquisitionGUID).ToString()) +
                  ConvertStringToXML(GUEST_EMAILS_NAME, ConvertListToCSV(GuestEmails)) +
                  ConvertStringToXML(GROUPS_NAME, ConvertListToCSV(Groups)) +
                  ConvertStringToXML(EVENT_NAME, Event == null ? "" : Event) +
                  ConvertStringToXML(EVENT_CATEGORY_NAME, EventCategory == null ? "" : EventCategory) +
                  ConvertStringToXML(CAPTURE_LOCATION_NAME, CaptureLocation == null ? "" : CaptureLocation) +
                  ConvertStringToXML(DOWNLOAD_DATE_TIME_NAME, DownloadDateTime == null ? "" : ((DateTime)DownloadDateTime).ToString()) +
                  ConvertStringToXML(CREATIVE_CONTENT_NAME, ConvertListToCSV(CreativeContents)) +
                  "</" + ROOT_ELEMENT_NAME + ">";
                  

            return userComment;
        }

        /// <summary>
        /// Same walk as the 1.0 parser, extended with ScoringData, GuestNames and RoyaltyNames. The
        /// cases are ordered differently from 1.0, which does not matter because each case matches
        /// by name and elements can arrive in any order.
        /// </summary>
        private void ParseUserCommentV1_1(XmlTextReader xmlTextReader)
        {
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    try
                    {
                        switch (xmlTextReader.Name)
                        {

                            case MODERATED_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Moderated = bool.Parse(xmlTextReader.Value);
                                break;
                            case GUESTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Guests = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case SUBJECTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Subjects = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case IMAGE_NUMBER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    ImageNumber = int.Parse(xmlTextReader.Value);
                                break;
                            case CAPTURE_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case PARTNER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Partner = xmlTextReader.Value;
                                break;
                            case VENUE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Venue = xmlTextReader.Value;
                                break;
                            case CAPTURE_LOCATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureLocation = xmlTextReader.Value;
                                break;
                            case PHOTOGRAPHER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Photographer = xmlTextReader.Value;
                                break;
                            case ACQUISITION_SOURCE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionSource = xmlTextReader.Value;
                                break;
                            case ACQUISITION_GUID_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionGUID = new Guid(xmlTextReader.Value);
                                break;
                            case GUEST_EMAILS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GuestEmails = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case DOWNLOAD_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    DownloadDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case STATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Station = xmlTextReader.Value;
                                break;
                            case GROUPS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Groups = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case EVENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Event = xmlTextReader.Value;
                                break;
                            case EVENT_CATEGORY_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    EventCategory = xmlTextReader.Value;
                                break;
                            case CREATIVE_CONTENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CreativeContents = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            // The three lists added in 1.1 are split with ConvertCSVToList like
                            // the earlier lists.
                            case SCORINGDATA_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    ScoringData = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case GUESTNAME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GuestNames = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case ROYALTY_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    RoyaltyNames = ConvertCSVToList(xmlTextReader.Value);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Swallowed for the same reason as in the 1.0 parser; the walk continues.
                        _log.LogErr("Error occured when parsing user comment 1.0 attibute '" + xmlTextReader.Name + "'. :", e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// The 1.0 layout with the three 1.1 lists appended before the root end tag. The shared
        /// fields keep the 1.0 order.
        /// </summary>
        private string ConstructUserCommentV1_1()
        {
            string userComment =
                  "<" + ROOT_ELEMENT_NAME + ">" +
                  ConvertStringToXML(VERSION_NAME, Version == null ? "" : Version) +
                  ConvertStringToXML(MODERATED_NAME, Moderated == null ? "" : ((bool)Moderated).ToString()) +
                  ConvertStringToXML(GUESTS_NAME, ConvertListToCSV(Guests)) +
                  ConvertStringToXML(SUBJECTS_NAME, ConvertListToCSV(Subjects)) +
                  ConvertStringToXML(IMAGE_NUMBER_NAME, ImageNumber == null ? "" : ((int)ImageNumber).ToString()) +
                  ConvertStringToXML(CAPTURE_DATE_TIME_NAME, CaptureDateTime == null ? "" : ((DateTime)CaptureDateTime).ToString()) +
                  ConvertStringToXML(PARTNER_NAME, Partner == null ? "" : Partner) +
                  ConvertStringToXML(VENUE_NAME, Venue == null ? "" : Venue) +
                  ConvertStringToXML(STATION_NAME, Station == null ? "" : Station) +
                  ConvertStringToXML(PHOTOGRAPHER_NAME, Photographer == null ? "" : Photographer) +
                  ConvertStringToXML(ACQUISITION_SOURCE_NAME, AcquisitionSource == null ? "" : AcquisitionSource) +
                  ConvertStringToXML(ACQUISITION_GUID_NAME, AcquisitionGUID == null ? "" : ((Guid)AcquisitionGUID).ToString()) +
                  ConvertStringToXML(GUEST_EMAILS_NAME, ConvertListToCSV(GuestEmails)) +
                  ConvertStringToXML(GROUPS_NAME, ConvertListToCSV(Groups)) +
                  ConvertStringToXML(EVENT_NAME, Event == null ? "" : Event) +
                  ConvertStringToXML(EVENT_CATEGORY_NAME, EventCategory == null ? "" : EventCategory) +
                  ConvertStringToXML(CAPTURE_LOCATION_NAME, CaptureLocation == null ? "" : CaptureLocation) +
                  ConvertStringToXML(DOWNLOAD_DATE_TIME_NAME, DownloadDateTime == null ? "" : ((DateTime)DownloadDateTime).ToString()) +
                  ConvertStringToXML(CREATIVE_CONTENT_NAME, ConvertListToCSV(CreativeContents)) +
                  ConvertStringToXML(SCORINGDATA_NAME, ConvertListToCSV(ScoringData)) +
                  ConvertStringToXML(GUESTNAME_NAME, ConvertListToCSV(GuestNames)) +
                  ConvertStringToXML(ROYALTY_NAME, ConvertListToCSV(RoyaltyNames)) +
                  "</" + ROOT_ELEMENT_NAME + ">";


            return userComment;
        }


        /// <summary>
        /// Extends the 1.1 walk with Vehicle, Purchased, GeoLocation, GeoLongitude and GeoLatitude.
        /// Everything else behaves as in the older parsers.
        /// </summary>
        private void ParseUserCommentV1_2(XmlTextReader xmlTextReader)
        {
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    try
                    {
                        switch (xmlTextReader.Name)
                        {

                            case MODERATED_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Moderated = bool.Parse(xmlTextReader.Value);
                                break;
                            case GUESTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Guests = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case SUBJECTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Subjects = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case IMAGE_NUMBER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    ImageNumber = int.Parse(xmlTextReader.Value);
                                break;
                            case CAPTURE_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case PARTNER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Partner = xmlTextReader.Value;
                                break;
                            case VENUE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Venue = xmlTextReader.Value;
                                break;
                            case CAPTURE_LOCATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureLocation = xmlTextReader.Value;
                                break;
                            case PHOTOGRAPHER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Photographer = xmlTextReader.Value;
                                break;
                            case ACQUISITION_SOURCE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionSource = xmlTextReader.Value;
                                break;
                            case ACQUISITION_GUID_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionGUID = new Guid(xmlTextReader.Value);
                                break;
                            case GUEST_EMAILS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GuestEmails = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case DOWNLOAD_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    DownloadDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case STATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Station = xmlTextReader.Value;
                                break;
                            case GROUPS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Groups = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case EVENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Event = xmlTextReader.Value;
                                break;
                            case EVENT_CATEGORY_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    EventCategory = xmlTextReader.Value;
                                break;
                            case CREATIVE_CONTENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CreativeContents = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case SCORINGDATA_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    ScoringData = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case GUESTNAME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GuestNames = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case ROYALTY_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    RoyaltyNames = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case VEHICLE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Vehicle = xmlTextReader.Value;
                                break;
                            // Purchased is a comma-joined list, unlike Vehicle and GeoLocation,
                            // which are kept as single strings.
                            case PURCHASED_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Purchased = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case GEOLOCATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GeoLocation = xmlTextReader.Value;
                                break;
                            // decimal.Parse uses the current culture. Text written under a culture
                            // with a different decimal separator can throw FormatException, which
                            // is caught below, or parse to a different number.
                            case GEOLONGITUDE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GeoLongitude = decimal.Parse(xmlTextReader.Value);
                                break;
                            case GEOLATITUDE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GeoLatitude = decimal.Parse(xmlTextReader.Value);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Swallowed so the rest of the 1.2 fields are still read.
                        _log.LogErr("Error occured when parsing user comment 1.0 attibute '" + xmlTextReader.Name + "'. :", e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// The 1.1 layout plus the five 1.2 fields, appended in the same order the parser lists
        /// them.
        /// </summary>
        private string ConstructUserCommentV1_2()
        {
            string userComment =
                  "<" + ROOT_ELEMENT_NAME + ">" +
                  ConvertStringToXML(VERSION_NAME, Version == null ? "" : Version) +
                  ConvertStringToXML(MODERATED_NAME, Moderated == null ? "" : ((bool)Moderated).ToString()) +
                  ConvertStringToXML(GUESTS_NAME, ConvertListToCSV(Guests)) +
                  ConvertStringToXML(SUBJECTS_NAME, ConvertListToCSV(Subjects)) +
                  ConvertStringToXML(IMAGE_NUMBER_NAME, ImageNumber == null ? "" : ((int)ImageNumber).ToString()) +
                  ConvertStringToXML(CAPTURE_DATE_TIME_NAME, CaptureDateTime == null ? "" : ((DateTime)CaptureDateTime).ToString()) +
                  ConvertStringToXML(PARTNER_NAME, Partner == null ? "" : Partner) +
                  ConvertStringToXML(VENUE_NAME, Venue == null ? "" : Venue) +
                  ConvertStringToXML(STATION_NAME, Station == null ? "" : Station) +
                  ConvertStringToXML(PHOTOGRAPHER_NAME, Photographer == null ? "" : Photographer) +
                  ConvertStringToXML(ACQUISITION_SOURCE_NAME, AcquisitionSource == null ? "" : AcquisitionSource) +
                  ConvertStringToXML(ACQUISITION_GUID_NAME, AcquisitionGUID == null ? "" : ((Guid)AcquisitionGUID).ToString()) +
                  ConvertStringToXML(GUEST_EMAILS_NAME, ConvertListToCSV(GuestEmails)) +
                  ConvertStringToXML(GROUPS_NAME, ConvertListToCSV(Groups)) +
                  ConvertStringToXML(EVENT_NAME, Event == null ? "" : Event) +
                  ConvertStringToXML(EVENT_CATEGORY_NAME, EventCategory == null ? "" : EventCategory) +
                  ConvertStringToXML(CAPTURE_LOCATION_NAME, CaptureLocation == null ? "" : CaptureLocation) +
                  ConvertStringToXML(DOWNLOAD_DATE_TIME_NAME, DownloadDateTime == null ? "" : ((DateTime)DownloadDateTime).ToString()) +
                  ConvertStringToXML(CREATIVE_CONTENT_NAME, ConvertListToCSV(CreativeContents)) +
                  ConvertStringToXML(SCORINGDATA_NAME, ConvertListToCSV(ScoringData)) +
                  ConvertStringToXML(GUESTNAME_NAME, ConvertListToCSV(GuestNames)) +
                  ConvertStringToXML(ROYALTY_NAME, ConvertListToCSV(RoyaltyNames)) +
                  ConvertStringToXML(VEHICLE_NAME, Vehicle == null ? "" : Vehicle) +
                  ConvertStringToXML(PURCHASED_NAME, ConvertListToCSV(Purchased)) +
                  ConvertStringToXML(GEOLOCATION_NAME, GeoLocation == null ? "" : GeoLocation) +
                  ConvertStringToXML(GEOLONGITUDE_NAME, GeoLongitude == null ? "" : ((decimal)GeoLongitude).ToString()) +
                  ConvertStringToXML(GEOLATITUDE_NAME, GeoLatitude == null ? "" : ((decimal)GeoLatitude).ToString()) +
                  "</" + ROOT_ELEMENT_NAME + ">";


            return userComment;
        }


        /// <summary>
        /// Parser for CURRENT_VERSION. It recognizes all 28 field element names defined above,
        /// which is every name except Version itself.
        /// </summary>
        private void ParseUserCommentV1_3(XmlTextReader xmlTextReader)
        {
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element)
                {
                    try
                    {
                        switch (xmlTextReader.Name)
                        {

                            case MODERATED_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Moderated = bool.Parse(xmlTextReader.Value);
                                break;
                            case GUESTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Guests = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case SUBJECTS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Subjects = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case IMAGE_NUMBER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    ImageNumber = int.Parse(xmlTextReader.Value);
                                break;
                            case CAPTURE_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case PARTNER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Partner = xmlTextReader.Value;
                                break;
                            case VENUE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Venue = xmlTextReader.Value;
                                break;
                            case CAPTURE_LOCATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CaptureLocation = xmlTextReader.Value;
                                break;
                            case PHOTOGRAPHER_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Photographer = xmlTextReader.Value;
                                break;
                            case ACQUISITION_SOURCE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionSource = xmlTextReader.Value;
                                break;
                            case ACQUISITION_GUID_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    AcquisitionGUID = new Guid(xmlTextReader.Value);
                                break;
                            case GUEST_EMAILS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GuestEmails = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case DOWNLOAD_DATE_TIME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    DownloadDateTime = DateTime.Parse(xmlTextReader.Value);
                                break;
                            case STATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Station = xmlTextReader.Value;
                                break;
                            case GROUPS_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Groups = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case EVENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Event = xmlTextReader.Value;
                                break;
                            case EVENT_CATEGORY_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    EventCategory = xmlTextReader.Value;
                                break;
                            case CREATIVE_CONTENT_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    CreativeContents = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case SCORINGDATA_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    ScoringData = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case GUESTNAME_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GuestNames = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case ROYALTY_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    RoyaltyNames = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case VEHICLE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Vehicle = xmlTextReader.Value;
                                break;
                            case PURCHASED_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    Purchased = ConvertCSVToList(xmlTextReader.Value);
                                break;
                            case GEOLOCATION_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GeoLocation = xmlTextReader.Value;
                                break;
                            case GEOLONGITUDE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GeoLongitude = decimal.Parse(xmlTextReader.Value);
                                break;
                            case GEOLATITUDE_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    GeoLatitude = decimal.Parse(xmlTextReader.Value);
                                break;
                            // Both video URLs are stored as plain text with no format check.
                            case FULLSIZEVIDEOURL_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    FullSizeVideoUrl = xmlTextReader.Value;
                                break;
                            case MOBILEVIDEOURL_NAME:
                                xmlTextReader.Read();
                                if (xmlTextReader.NodeType == XmlNodeType.Text)
                                    MobileVideoUrl = xmlTextReader.Value;
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Logged and skipped; the element's property keeps its earlier value.
                        _log.LogErr("Error occured when parsing user comment 1.3 attibute '" + xmlTextReader.Name + "'. :", e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// The only builder that writes every property. It is the 1.2 layout with the two URL
        /// elements appended last.
        /// </summary>
        private string ConstructUserCommentV1_3()
        {
            string userComment =
                  "<" + ROOT_ELEMENT_NAME + ">" +
                  ConvertStringToXML(VERSION_NAME, Version == null ? "" : Version) +
                  ConvertStringToXML(MODERATED_NAME, Moderated == null ? "" : ((bool)Moderated).ToString()) +
                  ConvertStringToXML(GUESTS_NAME, ConvertListToCSV(Guests)) +
                  ConvertStringToXML(SUBJECTS_NAME, ConvertListToCSV(Subjects)) +
                  ConvertStringToXML(IMAGE_NUMBER_NAME, ImageNumber == null ? "" : ((int)ImageNumber).ToString()) +
                  ConvertStringToXML(CAPTURE_DATE_TIME_NAME, CaptureDateTime == null ? "" : ((DateTime)CaptureDateTime).ToString()) +
                  ConvertStringToXML(PARTNER_NAME, Partner == null ? "" : Partner) +
                  ConvertStringToXML(VENUE_NAME, Venue == null ? "" : Venue) +
                  ConvertStringToXML(STATION_NAME, Station == null ? "" : Station) +
                  ConvertStringToXML(PHOTOGRAPHER_NAME, Photographer == null ? "" : Photographer) +
                  ConvertStringToXML(ACQUISITION_SOURCE_NAME, AcquisitionSource == null ? "" : AcquisitionSource) +
                  ConvertStringToXML(ACQUISITION_GUID_NAME, AcquisitionGUID == null ? "" : ((Guid)AcquisitionGUID).ToString()) +
                  ConvertStringToXML(GUEST_EMAILS_NAME, ConvertListToCSV(GuestEmails)) +
                  ConvertStringToXML(GROUPS_NAME, ConvertListToCSV(Groups)) +
                  ConvertStringToXML(EVENT_NAME, Event == null ? "" : Event) +
                  ConvertStringToXML(EVENT_CATEGORY_NAME, EventCategory == null ? "" : EventCategory) +
                  ConvertStringToXML(CAPTURE_LOCATION_NAME, CaptureLocation == null ? "" : CaptureLocation) +
                  ConvertStringToXML(DOWNLOAD_DATE_TIME_NAME, DownloadDateTime == null ? "" : ((DateTime)DownloadDateTime).ToString()) +
                  ConvertStringToXML(CREATIVE_CONTENT_NAME, ConvertListToCSV(CreativeContents)) +
                  ConvertStringToXML(SCORINGDATA_NAME, ConvertListToCSV(ScoringData)) +
                  ConvertStringToXML(GUESTNAME_NAME, ConvertListToCSV(GuestNames)) +
                  ConvertStringToXML(ROYALTY_NAME, ConvertListToCSV(RoyaltyNames)) +
                  ConvertStringToXML(VEHICLE_NAME, Vehicle == null ? "" : Vehicle) +
                  ConvertStringToXML(PURCHASED_NAME, ConvertListToCSV(Purchased)) +
                  ConvertStringToXML(GEOLOCATION_NAME, GeoLocation == null ? "" : GeoLocation) +
                  ConvertStringToXML(GEOLONGITUDE_NAME, GeoLongitude == null ? "" : ((decimal)GeoLongitude).ToString()) +
                  ConvertStringToXML(GEOLATITUDE_NAME, GeoLatitude == null ? "" : ((decimal)GeoLatitude).ToString()) +
                  ConvertStringToXML(FULLSIZEVIDEOURL_NAME, FullSizeVideoUrl == null ? "" : FullSizeVideoUrl) +
                  ConvertStringToXML(MOBILEVIDEOURL_NAME, MobileVideoUrl == null ? "" : MobileVideoUrl) +
                  "</" + ROOT_ELEMENT_NAME + ">";


            return userComment;
        }


        /// <summary>
        /// Scans with its own reader until the first Version start tag that is directly followed by
        /// text, and returns that text. It returns "" when no such element exists. The Version
        /// element is found at any depth, and because the scan stops at the match, markup errors
        /// after it surface only in the full parse.
        /// </summary>
        private string ExtractVersion(string userCommentExcludingCharacterCode)
        {
            string result = "";

            //use xmlfiles to parse data
            var stringReader =
                    new StringReader(userCommentExcludingCharacterCode);

            var xmlTextReader =
                    new XmlTextReader(stringReader);
            // Same resolver setting as the main parse, so nothing external is fetched during the
            // version scan.
            xmlTextReader.XmlResolver = null;


            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name == VERSION_NAME)
                {
                    xmlTextReader.Read();
                    // For an empty Version element the next node is not text, so scanning
                    // continues and a later Version element can still be picked up.
                    if (xmlTextReader.NodeType == XmlNodeType.Text)
                    {
                        result = xmlTextReader.Value;
                        break;//version found
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Fetches one metadata item and never returns null. Exceptions from the helper are logged,
        /// and both a failure and a null result become "". The empty string then fails in
        /// ConvertByteArrayStringToByteArray, so ReadInUserComment still reports false.
        /// </summary>
        private string ReadMetadataVelneto(string metadataKeyToRead, string imagepath)
        {
            string propVal = null;
            try
            {
                propVal = MetadataReaderHelper.GetMetadataItem(imagepath, metadataKeyToRead);
            }
            catch (Exception ex)
            {
                _log.LogErr("Exception occurred while getting metadata. {0}", ex.ToString());
            }

            if (propVal == null)
                propVal = "";

            return propVal;
        }

        /// <summary>
        /// Returns a new array holding first followed by second; neither input is modified.
        /// Example: an 8-byte header plus 5 text bytes gives 13 bytes, with the text starting at
        /// index 8. A null argument throws.
        /// </summary>
        private byte[] CombineByteArrays(byte[] first, byte[] second)
        {
            byte[] ret = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }

        /// <summary>
        /// Prepends the chosen header to the encoded text. ConstructUserComment is its only caller
        /// and always passes ASCII. Example: "Hello" becomes 8 + 5 = 13 bytes with ASCII and 8 + 10
        /// = 18 bytes with UNICODE. UnicodeEncoding.GetBytes writes little-endian UTF-16 without a
        /// byte order mark.
        /// </summary>
        private object ConvertStringToByteArray(string stringValue, CharacterCode characterCode)
        {
            // This empty array is returned only for a value outside the four enum members, since
            // every named case either assigns or throws.
            byte[] combinedByteArray = new byte[0];

            switch (characterCode)
            {
                case CharacterCode.ASCII:
                    var encodingAscii = new System.Text.ASCIIEncoding();
                    combinedByteArray = CombineByteArrays(ASCII_CHARACTER_CODE, encodingAscii.GetBytes(stringValue));
                    break;
                case CharacterCode.JIS:
                    // JIS text cannot be encoded here; callers must not request it.
                    throw new NotSupportedException();
                case CharacterCode.UNICODE:
                    var encodingUnicode = new System.Text.UnicodeEncoding();
                    combinedByteArray = CombineByteArrays(UNICODE_CHARACTER_CODE, encodingUnicode.GetBytes(stringValue));
                    break;
                case CharacterCode.UNDEFINED:
                    // There is no header-less encoding on write, so an UNDEFINED request throws as
                    // well.
                    throw new NotSupportedException();
            }

            return combinedByteArray;
        }

        /// <summary>
        /// The metadata value is a string of space-separated decimal byte values. The first 8 bytes
        /// select the decoding; the header always comes out as 8 characters, which is why the
        /// caller strips 8 characters afterwards. Fewer than 8 bytes throws
        /// IndexOutOfRangeException. A JIS header throws NotSupportedException.
        /// </summary>
        private string ConvertUserCommentByteArrayStringToString(string userCommentByteArrayString)
        {
            // Each space-separated token becomes one byte, so "60 86" yields two bytes.
            var userCommentByteArray = ConvertByteArrayStringToByteArray(userCommentByteArrayString);


            //get first 8 bytes of usercomment for character code
            byte[] characterCodeBytes = new byte[8];
            // Copies the header bytes. An array shorter than 8 throws IndexOutOfRangeException
            // here, before any encoding is chosen.
            for (int i = 0; i < 8; i++)
            {
                characterCodeBytes[i] = userCommentByteArray[i];
            }


            // Starts as UNDEFINED, so a header matching none of the four arrays takes the
            // UNDEFINED branch as well.
            CharacterCode charCode = CharacterCode.UNDEFINED;

            // Arrays compared with == are compared by reference. Comparing their Base64 strings
            // compares the byte contents instead, and equal 8-byte inputs give equal strings.
            if (Convert.ToBase64String(characterCodeBytes) == Convert.ToBase64String(ASCII_CHARACTER_CODE))
                charCode = CharacterCode.ASCII;
            else if (Convert.ToBase64String(characterCodeBytes) == Convert.ToBase64String(JIS_CHARACTER_CODE))
                charCode = CharacterCode.JIS;
            else if (Convert.ToBase64String(characterCodeBytes) == Convert.ToBase64String(UNICODE_CHARACTER_CODE))
                charCode = CharacterCode.UNICODE;
            else if (Convert.ToBase64String(characterCodeBytes) == Convert.ToBase64String(UNDEFINED_CHARACTER_CODE))
                charCode = CharacterCode.UNDEFINED;


            string result = "";

            switch (charCode)
            {
                case CharacterCode.ASCII:
                    var encodingAscii = new System.Text.ASCIIEncoding();
                    // Decodes the whole array, header included. ASCIIEncoding turns any byte above
                    // 127 into '?', so the header still comes out as 8 characters.
                    result = encodingAscii.GetString(userCommentByteArray);
                    break;
                case CharacterCode.JIS:
                    throw new NotSupportedException();
                case CharacterCode.UNICODE:
                    // The header stays 8 characters, as the caller cuts 8; only the text is UTF-16.
                    var encodingUnicode = new System.Text.UnicodeEncoding();
                    // Example: a header followed by the bytes 0x3C 0x00 decodes to the 8 header
                    // characters followed by "<".
                    result = Encoding.ASCII.GetString(userCommentByteArray, 0, 8) + encodingUnicode.GetString(userCommentByteArray, 8, userCommentByteArray.Length - 8);
                    break;
                case CharacterCode.UNDEFINED:
                    // Returns the input number text as given, not decoded characters. The caller's
                    // 8-character cut and XML parse then run on that text.
                    result = userCommentByteArrayString;
                    break;
            }

            return result;
        }


        /// <summary>
        /// Uses XmlDocument only for escaping: setting InnerText and reading OuterXml escapes
        /// &amp;, &lt; and &gt;. Example: ("Venue", "A&amp;B") gives
        /// &lt;Venue&gt;A&amp;amp;B&lt;/Venue&gt;. Null or "" gives "", so empty fields emit
        /// nothing. An elementName that is not a valid XML name makes CreateElement throw.
        /// </summary>
        private string ConvertStringToXML(string elementName, string value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement element = xmlDoc.CreateElement(elementName);

            string result = "";
            if (value != null && value != "")
            {
                element.InnerText = value;
                result = element.OuterXml;
            }

            return result;
        }
        /// <summary>
        /// Builds a string with a comma before every item, then drops the first character.
        /// ["a","b"] gives ",a,b" and then "a,b". Null or an empty list gives "". [""] gives ","
        /// and then "". ["","x"] gives ",x", which reads back as ["x"].
        /// </summary>
        private string ConvertListToCSV(List<string> list)
        {
            string result = "";

            if (list != null)
            {
                foreach (var item in list)
                {
                    result += SEPARATOR + item;
                }

                // The check is needed because Substring(1) on an empty string throws
                // ArgumentOutOfRangeException.
                if (result != "")
                    result = result.Substring(1);//remove first comma
            }
            return result;
        }
        /// <summary>
        /// Splits on commas and keeps only non-empty pieces. Whitespace is not trimmed, so "a, b"
        /// becomes ["a"," b"]. Callers pass the reader's text value, which is never null here.
        /// </summary>
        private List<string> ConvertCSVToList(string csvString)
        {
            string[] words = csvString.Split(SEPARATOR);
            List<string> result = new List<string>();
            for (int i = 0; i < words.Length; i++)
            {
                // Split never yields null entries. The empty check drops the pieces left by
                // leading, trailing or doubled commas; ",a,,b," gives ["a","b"].
                if (words[i] != null && words[i] != "")
                    result.Add(words[i]);
            }
            return result;
        }

        /// <summary>
        /// Splits on single spaces and parses each token as a decimal byte. "65 66 67" becomes
        /// {65,66,67}. An empty string or a doubled space yields an empty token that throws
        /// FormatException, and a token above 255 throws OverflowException.
        /// </summary>
        private byte[] ConvertByteArrayStringToByteArray(string byteArrayString)
        {
            string[] words = byteArrayString.Split(new char[] { ' ' });
            byte[] byteArray = new byte[words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                byteArray[i] = byte.Parse(words[i]);
            }
            return byteArray;
        }
        #endregion


    }
}
