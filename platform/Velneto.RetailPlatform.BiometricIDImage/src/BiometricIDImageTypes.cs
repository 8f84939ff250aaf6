using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Velneto.RetailPlatform.BiometricIDImage
{
    /// <summary>The outcome of a biometric ID photo analysis.</summary>
    public enum BiometricIDErrorType
    {
        BIO_OK,
        BIO_IMAGE_FAILED_ACCEPTANCECRITERIA,
        BIO_GENERIC_ERROR,
        BIO_INVALID_COUNTRYCODE,
        BIO_INVALID_DOCUMENTTYPE,
        BIO_INVALID_AGEBRACKETINDEX
    }

    /// <summary>A photo checked against the acceptance criteria of one country's ID document.</summary>
    public interface IBiometricIDImage
    {
        int AgeBracketIndex { set; }
        string CountryCode { set; }
        string DocumentType { set; }
        string ImageFilename { get; set; }
        string ImageFilenameResourceID { get; set; }
        BiometricIDErrorType AnalysisStatus { get; }
        IFaceQualityGrader[] FailedGraders { get; }
        IEnumerable<IFaceQualityGrader> Graders { get; }
        BiometricIDErrorType AnalyzeImage();
        void PlaceOrder(string claimId, int quantity, bool doOverride, bool doSubmitToStore);
    }

    public interface IFaceQualityGrader
    {
        /// <summary>The acceptance criterion graded (its name in the configuration).</summary>
        string Identifier { get; }
    }

    public enum FaceQualityGrade
    {
        Pass,
        Fail
    }

    /// <summary>One acceptance criterion: the measured value, the limit and the grade.</summary>
    [System.Serializable]
    public class FaceQualityGrader : IFaceQualityGrader
    {
        public FaceQualityGrader(string name, double value, double limit, bool pass)
        {
            Name = name;
            Value = value;
            Limit = limit;
            Grade = pass ? FaceQualityGrade.Pass : FaceQualityGrade.Fail;
        }

        public string Name { get; private set; }
        public string Identifier { get { return Name; } }
        public double Value { get; private set; }
        public double Limit { get; private set; }
        public FaceQualityGrade Grade { get; private set; }
    }

    /// <summary>An ID document a country issues, with the age brackets its photo rules tell apart.</summary>
    [DataContract(Namespace = "BiometricIDServiceSchema")]
    public class BiometricIDDocumentType
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public List<string> AgeBrackets { get; set; }
    }
}
