    
    /*
     * One uploaded image as returned by the images endpoint; its ID goes into the
     * personalization's image list.
     */
    namespace Velneto.CALBELOR.UploadPhotobookEngine
    {
        public class UploadedImage
        {
            public string ID { get; set; }
            public string Created { get; set; }
            public string Original { get; set; }
            public string Thumb_Small { get; set; }
            public string Thumb_Large { get; set; }
        }
    }
