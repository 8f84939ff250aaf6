namespace BriveVia {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FaceRoi", Namespace="BriveVia")]
    public class FaceRoi : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private float xField;
        
        private float yField;
        
        private float wField;
        
        private float hField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public float x {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public float y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public float w {
            get {
                return this.wField;
            }
            set {
                this.wField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public float h {
            get {
                return this.hField;
            }
            set {
                this.hField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="FaceRois", Namespace="BriveVia", ItemName="FaceRoi")]
    public class FaceRois : System.Collections.Generic.List<FaceRoi> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="KfcRoi", Namespace="BriveVia")]
    public class KfcRoi : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private float xField;
        
        private float yField;
        
        private float wField;
        
        private float hField;
        
        private KFCType kfcTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public float x {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public float y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public float w {
            get {
                return this.wField;
            }
            set {
                this.wField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public float h {
            get {
                return this.hField;
            }
            set {
                this.hField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public KFCType kfcType {
            get {
                return this.kfcTypeField;
            }
            set {
                this.kfcTypeField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="KfcRois", Namespace="BriveVia", ItemName="KfcRoi")]
    public class KfcRois : System.Collections.Generic.List<KfcRoi> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="NewImagesMeta", Namespace="BriveVia", ItemName="newimage")]
    public class NewImagesMeta : System.Collections.Generic.List<NewImageMeta> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NewImageMeta", Namespace="BriveVia")]
    public class NewImageMeta : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string originalURLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> pixelHeightField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> pixelWidthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> supportsMetadataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string captionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string captionLanguageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int emphasisField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DateVal dateValField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float priorityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string orientationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private KfcRois kfcRoisField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FaceRois faceRoisField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float poseVectorRotationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private float poseVectorLengthField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string originalURL {
            get {
                return this.originalURLField;
            }
            set {
                this.originalURLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> pixelHeight {
            get {
                return this.pixelHeightField;
            }
            set {
                this.pixelHeightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> pixelWidth {
            get {
                return this.pixelWidthField;
            }
            set {
                this.pixelWidthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> supportsMetadata {
            get {
                return this.supportsMetadataField;
            }
            set {
                this.supportsMetadataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string caption {
            get {
                return this.captionField;
            }
            set {
                this.captionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string captionLanguage {
            get {
                return this.captionLanguageField;
            }
            set {
                this.captionLanguageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int emphasis {
            get {
                return this.emphasisField;
            }
            set {
                this.emphasisField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public DateVal dateVal {
            get {
                return this.dateValField;
            }
            set {
                this.dateValField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public float priority {
            get {
                return this.priorityField;
            }
            set {
                this.priorityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string orientation {
            get {
                return this.orientationField;
            }
            set {
                this.orientationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public KfcRois kfcRois {
            get {
                return this.kfcRoisField;
            }
            set {
                this.kfcRoisField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public FaceRois faceRois {
            get {
                return this.faceRoisField;
            }
            set {
                this.faceRoisField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=13)]
        public float poseVectorRotation {
            get {
                return this.poseVectorRotationField;
            }
            set {
                this.poseVectorRotationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=14)]
        public float poseVectorLength {
            get {
                return this.poseVectorLengthField;
            }
            set {
                this.poseVectorLengthField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NewOrder", Namespace="BriveVia")]
    public class NewOrder : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BaseURIField;
        
        private string OrderIdField;
        
        private string CurrencyField;
        
        private string CurrencySymbolField;
        
        private Price SubTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Price ShippingAndHandlingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Price TaxField;
        
        private Price GrandTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> TaxWillBeCalculatedByRetailerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> TaxesAreEstimatedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Address OriginalAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Address CorrectedAddressField;
        
        private bool InitiatedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string BaseURI {
            get {
                return this.BaseURIField;
            }
            set {
                this.BaseURIField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string OrderId {
            get {
                return this.OrderIdField;
            }
            set {
                this.OrderIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false, Order=2)]
        public string Currency {
            get {
                return this.CurrencyField;
            }
            set {
                this.CurrencyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false, Order=3)]
        public string CurrencySymbol {
            get {
                return this.CurrencySymbolField;
            }
            set {
                this.CurrencySymbolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false, Order=4)]
        public Price SubTotal {
            get {
                return this.SubTotalField;
            }
            set {
                this.SubTotalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public Price ShippingAndHandling {
            get {
                return this.ShippingAndHandlingField;
            }
            set {
                this.ShippingAndHandlingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public Price Tax {
            get {
                return this.TaxField;
            }
            set {
                this.TaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false, Order=7)]
        public Price GrandTotal {
            get {
                return this.GrandTotalField;
            }
            set {
                this.GrandTotalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public System.Nullable<bool> TaxWillBeCalculatedByRetailer {
            get {
                return this.TaxWillBeCalculatedByRetailerField;
            }
            set {
                this.TaxWillBeCalculatedByRetailerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public System.Nullable<bool> TaxesAreEstimated {
            get {
                return this.TaxesAreEstimatedField;
            }
            set {
                this.TaxesAreEstimatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public Address OriginalAddress {
            get {
                return this.OriginalAddressField;
            }
            set {
                this.OriginalAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public Address CorrectedAddress {
            get {
                return this.CorrectedAddressField;
            }
            set {
                this.CorrectedAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=12)]
        public bool Initiated {
            get {
                return this.InitiatedField;
            }
            set {
                this.InitiatedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NewServicePrint", Namespace="BriveVia")]
    public class NewServicePrint : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ProductDescriptionIdField;
        
        private string ImageIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ROI ImageROIField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string ProductDescriptionId {
            get {
                return this.ProductDescriptionIdField;
            }
            set {
                this.ProductDescriptionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false, Order=1)]
        public string ImageId {
            get {
                return this.ImageIdField;
            }
            set {
                this.ImageIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public ROI ImageROI {
            get {
                return this.ImageROIField;
            }
            set {
                this.ImageROIField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="NewServicePrints", Namespace="BriveVia", ItemName="ServicePrint")]
    public class NewServicePrints : System.Collections.Generic.List<NewServicePrint> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Operator", Namespace="BriveVia")]
    public class Operator : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UsernameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NicknameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ActiveField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Username {
            get {
                return this.UsernameField;
            }
            set {
                this.UsernameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Nickname {
            get {
                return this.NicknameField;
            }
            set {
                this.NicknameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool Active {
            get {
                return this.ActiveField;
            }
            set {
                this.ActiveField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="Operators", Namespace="BriveVia", ItemName="Operator")]
    public class Operators : System.Collections.Generic.List<Operator> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OperatorStatus", Namespace="BriveVia")]
    public class OperatorStatus : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UsernameIsValidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PasswordIsValidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PermissionsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UsernameIsValid {
            get {
                return this.UsernameIsValidField;
            }
            set {
                this.UsernameIsValidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool PasswordIsValid {
            get {
                return this.PasswordIsValidField;
            }
            set {
                this.PasswordIsValidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Permissions {
            get {
                return this.PermissionsField;
            }
            set {
                this.PermissionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Photo", Namespace="BriveVia")]
    public class Photo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SourceImageBaseURIField;
        
        private string SourceImageIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ImageHoleIndexField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SourceImageBaseURI {
            get {
                return this.SourceImageBaseURIField;
            }
            set {
                this.SourceImageBaseURIField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, EmitDefaultValue=false)]
        public string SourceImageId {
            get {
                return this.SourceImageIdField;
            }
            set {
                this.SourceImageIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Nullable<int> ImageHoleIndex {
            get {
                return this.ImageHoleIndexField;
            }
            set {
                this.ImageHoleIndexField = value;
            }
        }
    }
}
