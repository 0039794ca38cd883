/*
 * Wraps a DataRelation for display, building a readable parent-to-child description once and
 * caching it. With parent Customers on column Id and child Orders on CustomerId, it reads
 * Customers["Id"] -> Orders["CustomerId"]; only the first column of each side appears.
 */
using System.Data;

namespace TX_Text_Control_Words
{
    internal class DataRelationAdapter
    {
        private string _description;

        public DataRelationAdapter(DataRelation relation)
        {
            Relation = relation;
        }
        public DataRelation Relation { get; private set; }
        public string Description
        {
            get
            {
                if (_description == null)
                {
                    _description = string.Format("{0}[\"{1}\"] -> {2}[\"{3}\"]",
                            Relation.ParentTable.TableName,
                            Relation.ParentColumns[0],
                            Relation.ChildTable.TableName,
                            Relation.ChildColumns[0]);
                }
                return _description;
            }
        }

        public string RelationName
        {
            get { return Relation?.RelationName ?? ""; }
        }
    }
}
