    
    /*
     * Personalization returned by the service, deserialized from JSON; its ID is passed when
     * creating renders.
     */
    namespace Velneto.CALBELOR.UploadPhotobookEngine
    {
        public class RenderPersonalization
        {
            public string ID { get; set; }
            public string Created { get; set; }
            public UploadedImage[] Images { get; set; }
        }
    }
