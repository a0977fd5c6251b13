/*
 * Immutable pairing of a string id with a name, set once in the constructor and exposed read-only.
 */
namespace BelvoLio.HSCustomClass
{
    class nci_id_name
    {
    
        string _id;
       
        string _name;
        public nci_id_name(string id, string name)
        {
            _id = id;
            _name = name;
        }

        public string id
        {
            get { return _id; }
        }

        public string name
        {
            get { return _name; }
        }
    }
}
