/*
 * Builds a graph of ActionNode objects from an AC ActionList by walking each action's outputs
 * depth first from the first action. An action reached a second time reuses its node instead of
 * getting a new one. Afterwards, links that lead back to an ancestor are flagged IsRecursive, and
 * the search methods and PrintTree stop at those flags, which keeps them from looping.
 * AllTreeActions maps every action to its single node and is how repeats are detected.
 */
using AC;
using System;
using Action = AC.Action;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Generates a tree of Actions.
/// Used to simplify Action structure and remove garbage cruft.
///
/// Use ActionsTree.GenerateTree() to generate a new tree from an ActionList.
///
/// Use PrintTree() to log the tree structure.
///
/// Nodes all keep track of their children, but the same tree can be searched
/// using ActionNode.FindChildren to have access to siblings of found Actions.
/// </summary>
public class ActionsTree
{
    public ActionNode Initial;
    /// <summary>
    /// Holds one node per Action, and GenerateTree checks it before adding, so each action appears
    /// once however many paths reach it.
    /// </summary>
    private Dictionary<Action, ActionNode> AllTreeActions = new Dictionary<Action, ActionNode>();

    public ActionsTree(Action initial)
    {
        Initial = new ActionNode(initial);
        AllTreeActions.Add(initial, Initial);
    }

    /// <summary>
    /// Wraps the child in a connection, reusing its node if one is registered, and records it;
    /// GenerateTree calls this only for actions not yet in the tree.
    /// </summary>
    public ActionNode AddChildNode(ActionNode parent, Action child)
    {
        NodeConnection connection;
        if (AllTreeActions.TryGetValue(child, out ActionNode existing))
            connection = new NodeConnection(existing);
        else
            connection = new NodeConnection(child);

        parent.Connected.Add(connection);
        AllTreeActions.Add(child, connection.To);
        return connection.To;
    }

    public void ConnectExisting(ActionNode parent, Action child)
    {
        // Indexing throws if the child is not in the tree, and its existing node gains another
        // parent rather than a copy.
        ActionNode existing = AllTreeActions[child];
        parent.Connected.Add(new NodeConnection(existing));
    }

    public ActionNode FindNodeChild<T>() where T : Action
    {
        return FindNodeChild<T>(_ => true);
    }
    public ActionNode FindNodeChild<T>(Func<T, bool> filter) where T : Action
    {
        if (!AllTreeActions.ContainsKey(Initial.Action))
            throw new Exception($"Action {Initial.Action} not found in tree.");

        // The search starts below the root, so the first action itself is never returned, and the
        // first match in depth-first order wins.
        return Initial.FindChildren(filter).FirstOrDefault();
    }

    public List<ActionNode> FindNodeChildren<T>() where T : Action
    {
        return FindNodeChildren<T>(_ => true);
    }
    public List<ActionNode> FindNodeChildren<T>(Func<T, bool> filter) where T : Action
    {
        if (!AllTreeActions.ContainsKey(Initial.Action))
            throw new Exception($"Action {Initial.Action} not found in tree.");

        return Initial.FindChildren(filter).ToList();
    }

    public static ActionsTree GenerateTree(ActionList actionList)
    {
        return GenerateTree(actionList.actions);
    }
    public static ActionsTree GenerateTree(List<Action> actions)
    {
        // The list must hold at least one action, and the first one becomes the root.
        var tree = new ActionsTree(actions[0]);

        void Recurse(ActionNode node)
        {
            var outputs = node.Action.GetAllOutputs(actions);
            foreach (var connectedOutput in outputs)
            {
                // Outputs that resolve to no action are skipped.
                var output = connectedOutput.GetConnectedAction(node.Action, actions);
                if (output == null)
                    continue;

                // An action already in the tree, whether an ancestor or one reached through
                // another branch, is linked instead of walked again, which ends loops in the list.
                if (tree.Contains(output))
                {
                    tree.ConnectExisting(node, output);
                    continue;
                }

                var connectedNode = tree.AddChildNode(node, output);
                Recurse(connectedNode);
            }
        }

        Recurse(tree.Initial);
        tree.MarkRecursiveNodes();

        return tree;
    }

    private bool Contains(Action action)
    {
        return AllTreeActions.ContainsKey(action);
    }

    private void MarkRecursiveNodes()
    {
        void Recurse(ActionNode node, List<ActionNode> visited)
        {
            foreach (var child in node.Connected)
            {
                // visited holds the ancestors of the current node, not the node itself, so a link
                // back to one of them is marked and not followed, while a node shared by two
                // branches is walked once per branch.
                if (visited.Contains(child.To))
                    child.IsRecursive = true;
                else
                    Recurse(child.To, visited.Append(node).ToList());
            }
        }

        Recurse(Initial, new List<ActionNode>());
    }

    public void PrintTree()
    {
        string Pad(int depth)
        {
            return new string(' ', depth*2);
        }

        // The printed number is the action's position among the dictionary's keys, not its index
        // in the ActionList.
        var allActions = AllTreeActions.Keys.ToList();

        string output = "";
        string GetActionOutput(Action action)
        {
            return $"{allActions.IndexOf(action)} - {action.GetType().Name}\n";
        }

        void Recurse(ActionNode node, int depth)
        {
            output += Pad(depth) + GetActionOutput(node.Action);

            foreach (var child in node.Connected)
            {
                // Recursive links print at the parent's depth without descending, so each loop
                // shows up once.
                if (child.IsRecursive)
                    output += Pad(depth) + " RECURSING TO " + GetActionOutput(child.To.Action);
                else
                    Recurse(child.To, depth + 1);
            }
        }

        Recurse(Initial, 0);

        Debug.Log(output);
    }

    /// <summary>
    /// An Action node in the Tree
    /// </summary>
    public class ActionNode
    {
        public Action Action;
        public List<NodeConnection> Connected = new List<NodeConnection>();

        public ActionNode(Action action)
        {
            Action = action;
        }

        public ActionNode FindChild<T>() where T: Action
        {
            return FindChild<T>(_ => true);
        }
        public ActionNode FindChild<T>(Func<T, bool> filter) where T : Action
        {
            return FindChildren(filter).FirstOrDefault();
        }

        public IEnumerable<ActionNode> FindChildren<T>() where T : Action
        {
            return FindChildren<T>(_ => true);
        }
        /// <summary>
        /// Collects matches depth first: each child is tested and then searched below unless its
        /// link is recursive, so a node reachable along two paths is listed once per path.
        /// </summary>
        public IEnumerable<ActionNode> FindChildren<T>(Func<T, bool> filter) where T : Action
        {
            var children = new List<ActionNode>();
            foreach (var childConnection in Connected)
            {
                if (childConnection.To.Action is T convertedChild && filter(convertedChild))
                {
                    children.Add(childConnection.To);
                }

                if (!childConnection.IsRecursive)
                    children.AddRange(childConnection.To.FindChildren(filter));
            }

            return children;
        }
    }

    public class NodeConnection
    {
        public readonly ActionNode To;

        /// <summary>
        /// Set only by MarkRecursiveNodes, and true when To is an earlier node on the path to the
        /// node holding this connection.
        /// </summary>
        public bool IsRecursive;

        public NodeConnection(ActionNode child)
        {
            To = child;
        }

        public NodeConnection(Action child) : this(new ActionNode(child)) { }
    }
}
