/*
 * Holds one render as the service's render endpoints return it, deserialized from JSON;
 * UploadRequestEx reads its ID, Status and Url.
 */
using System;
    
    namespace Velneto.CALBELOR.UploadPhotobookEngine
    {
        public class Render
        {
            public string ID { get; set; }
            public string Created { get; set; }
            public string Product { get; set; }
            public string Format { get; set; }
            public string Url { get; set; }
            public string Thumb { get; set; }
            public RenderPersonalization Personalization { get; set; }
            public string Status { get; set; }
            public string Progress { get; set; }
            public string Error_Message { get; set; }
        }
    }
