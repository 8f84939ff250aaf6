/*
 * Holds one package's display name and status. Equality and ToString both use only the name, which
 * lets the controller's list lookups match packages by name.
 */
namespace Velneto.PM.Views.RBMPackageInfo
{
    public class Package
    {

        private string name;
        private string status;
        public Package(string name, string status)
        {
            this.name = name;
            this.status = status;
        }

        public string getName()
        {
            return this.name;
        }

        public string getStatus()
        {
            return this.status;
        }
        public void setStatus(string newStatus)
        {
            this.status = newStatus;
        }

        /// <summary>
        /// Any object whose ToString equals the name counts as equal, a plain string included; obj
        /// must not be null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj.ToString() == getName())
                return true;

            return false;
        }

        public override string ToString()
        {
            return getName();
        }

    }
}
