// Stand-in for the EKCGENERICINFOLib COM library: a named-value bag that output components pass
// along with a rendition.
using System.Collections.Generic;

namespace EKCGENERICINFOLib
{
    public interface IEKCGenericInfo
    {
        object GetValue(string name);
        void SetValue(string name, object value);
    }

    public class EKCGenericInfoClass : IEKCGenericInfo
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        /// <summary>The value stored under the name; null when none is.</summary>
        public object GetValue(string name)
        {
            object value;
            return m_values.TryGetValue(name, out value) ? value : null;
        }

        public void SetValue(string name, object value)
        {
            m_values[name] = value;
        }
    }

    public interface IEKCGenericOutputRendition2
    {
        object OutputInfo { get; set; }
    }
}
