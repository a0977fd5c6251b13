/*
 * Immutable pair of a string id and a string value, both fixed at construction and exposed
 * read-only.
 */
namespace BelvoLio.HSCustomClass
{
    class NCI_Node
    {
        string _id;
        string _value;

        public NCI_Node(string id, string value)
        {
            _id = id;
            _value = value;
        }

        public string id
        {
            get { return _id; }
        }

        public string value
        {
            get { return _value; }
        }


    }
}
