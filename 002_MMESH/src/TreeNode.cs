using System.Collections;
using System.Collections.Generic;

namespace MMESH
{
  /// <summary>
  /// A node of the region tree: Id indexes the parameters list, and the children are the regions
  /// that lie inside this one. Node 0 is the root.
  /// </summary>
  public class TreeNode : IEnumerable<TreeNode>
  {
    private readonly List<TreeNode> _children = new List<TreeNode>();

    public TreeNode(int id)
    {
      Id = id;
    }

    public int Id { get; }

    public void Add(TreeNode child)
    {
      _children.Add(child);
    }

    public IEnumerator<TreeNode> GetEnumerator()
    {
      return _children.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
