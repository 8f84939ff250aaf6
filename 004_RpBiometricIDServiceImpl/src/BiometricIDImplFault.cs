using System;
using System.Linq;
using System.ServiceModel;
using System.Runtime.Serialization;

//Why having this class?. One of the problem wehave is throwing contract Faults. When contract faults are used,
//they are serialized from the same class on the client side and server side. 
//In our implementations, we are using generic faults (like FaultException<Exception>) to encapsulate the actual exception.
//This is needed, since our IF does not contract faults, we wish to have freedom of choice of errors we want to send via 
//the same method interface.

namespace RpBiometricIDServiceImpl
{
    /// <summary>
    /// Sent as the detail of FaultException&lt;BiometricIDImplFault&gt;, so client and server must
    /// share this data contract to read it.
    /// </summary>
    [DataContract]
    public class BiometricIDImplFault
    {
        [DataMember]
        public string ObjectId { get; set; }
        [DataMember]
        public BiometricIDErrorClass ErrClass { get; set; }
        [DataMember]
        public BiometricIDImplError ErrCode { get; set; }
        [DataMember]
        public string Message { get; set; }

        public BiometricIDImplFault(string id, BiometricIDErrorClass errclass, BiometricIDImplError code, string format, params object[] args)
        {
            ObjectId = id;
            ErrClass = errclass;
            ErrCode = code;

            // With no args the format string is used verbatim, so braces in a message passed
            // without args never reach string.Format and cannot throw a FormatException.
            if (args == null || args.Length == 0)
                Message = format;
            else
                Message = string.Format(format, args);
        }

        /// <summary>
        /// Leaves ObjectId null for errors not tied to one item.
        /// </summary>
        public BiometricIDImplFault(BiometricIDErrorClass errclass, BiometricIDImplError code, string format, params object[] args)
            : this(null, errclass, code, format, args)
        { }

        public static void Throw(string id, BiometricIDErrorClass errclass, BiometricIDImplError code, string format, params object[] args)
        {
            BiometricIDImplFault f = new BiometricIDImplFault(id, errclass, code, format, args);
            // Wrapping as a typed fault lets callers catch FaultException<BiometricIDImplFault>
            // and branch on ErrClass and ErrCode.
            throw new FaultException<BiometricIDImplFault>(f);
        }

        public static void Throw(BiometricIDErrorClass errclass, BiometricIDImplError code, string format, params object[] args)
        {
            BiometricIDImplFault f = new BiometricIDImplFault(errclass, code, format, args);
            throw new FaultException<BiometricIDImplFault>(f);
        }
    }
}
