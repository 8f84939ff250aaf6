/*
 * Holds one node of a folder tree: a display name, an identifier and a link to the parent node.
 * Following Parent references leads back to a root node whose Parent is null.
 */
namespace Velneto.PM.Views.FileSelection
{
    public class FileContainer : IFileContainer
    {
        #region Constructors
        public FileContainer(string name, string id, IFileContainer parent)
        {
            this.Name = name;
            this.ID = id;
            this.Parent = parent;
        }

        #endregion Constructors

        #region Properties

        #region Name
        public string Name
        {
            get; private set;
        }
        #endregion Name

        #region ID
        public string ID
        {
            get; set;
        }
        #endregion ID

        public IFileContainer Parent
        {
            get;
            private set;
        }
        #endregion Properties
    }
}
