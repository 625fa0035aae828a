/*
 * Shows the given paths as a checkbox tree, with one node per directory holding a checked node for
 * each file in it, and on OK gathers the paths of checked file nodes into SelectedFiles. A check
 * changed by the user on a directory is copied to its files. Every check change then resets the
 * parent so it is checked only when all its children are. On Cancel, SelectedFiles stays the empty
 * list it starts as.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace Core.Utils
{
    /// <summary>
    /// File selection dialog
    /// </summary>
    public partial class MultipleFileSelectionForm : Form
    {
        private readonly IEnumerable<string> _files;
        /// <summary>
        /// Multiple File selecition dialog 
        /// </summary>
        /// <param name="files">list of files</param>
        /// <exception cref="ArgumentNullException"></exception>
        public MultipleFileSelectionForm( IEnumerable<string> files )
        {
            // Throws before InitializeComponent runs, so no controls are created for a null list.
            if ( files == null )
            {
                throw new ArgumentNullException( "files" );
            }

            // The sequence is only enumerated in the Load handler, so a lazy query is evaluated
            // when the form is shown, not here.
            _files = files;

            InitializeComponent();
        }


        private void cancelButton_Click( object sender, EventArgs e )
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void okButton_Click( object sender, EventArgs e )
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            // Assigned before Close so a caller reading SelectedFiles after ShowDialog returns
            // sees the checked paths.
            _selectedFiles = GetSelectedLeafNodes( filesTreeView.Nodes );

            Close();
        }

        /// <summary>
        /// Recurses into any node with children and collects only checked leaves, using their text,
        /// which is the file's full path. For example, a directory with a.txt checked and b.txt
        /// unchecked yields just the path of a.txt.
        /// </summary>
        private IEnumerable<string> GetSelectedLeafNodes( TreeNodeCollection nodes )
        {
            List<string> result = new List<string>();

            foreach ( TreeNode node in nodes )
            {
                if ( node.Nodes.Count == 0 ) //if its a leave node
                {
                    if ( node.Checked )
                    {
                        result.Add( node.Text );
                    }
                }
                else
                {
                    result.AddRange( GetSelectedLeafNodes( node.Nodes ) );
                }
            }

            return result;
        }

        private void MultipleFileSelectionForm_Load( object sender, EventArgs e )
        {
            //group the files by directory
            IEnumerable<FileInfo> fileInfos = _files.Select( f => new FileInfo( f ) );
            // Groups by full directory path in first-seen order, so files from one folder share a
            // single top-level node.
            IEnumerable<IGrouping<string, FileInfo>> groups = fileInfos.GroupBy( f => f.Directory.FullName );

            filesTreeView.BeginUpdate();
            filesTreeView.Nodes.Clear();

            foreach ( var group in groups )
            {
                // Directories and files start checked, so pressing OK at once returns every file.
                TreeNode directoryNode = new TreeNode( group.Key ) { Checked = true };

                foreach ( FileInfo file in group )
                {
                    TreeNode fileNode = new TreeNode( file.FullName ) { Checked = true };
                    directoryNode.Nodes.Add( fileNode );
                }

                filesTreeView.Nodes.Add( directoryNode );
            }

            filesTreeView.EndUpdate();
            // Expanded after EndUpdate so that all file nodes show at once.
            filesTreeView.ExpandAll();
        }

        private void filesTreeView_AfterCheck( object sender, TreeViewEventArgs e )
        {
            //if we performed the check action
            if ( e.Action == TreeViewAction.ByMouse ||
                e.Action == TreeViewAction.ByKeyboard )
            {
                // Checks set in code raise AfterCheck with an action of Unknown, so only user
                // changes cascade to children. This stops a parent update from pushing its state
                // back down onto its siblings.
                CheckTreeViewNode( e.Node, e.Node.Checked );
            }

            //check if we are a child, and our siblings are filled.
            if ( e.Node.Parent != null )
            {
                var parenetChecked = e.Node.Parent.Nodes.Cast<TreeNode>()
                    .All( n => n.Checked );

                // Assigning only on a real change avoids raising a redundant AfterCheck on the
                // parent.
                if ( e.Node.Parent.Checked != parenetChecked )
                {
                    e.Node.Parent.Checked = parenetChecked;
                }
            }
        }

        //checks all the child nodes
        private void CheckTreeViewNode( TreeNode node, bool isChecked )
        {
            foreach ( TreeNode n in node.Nodes )
            {
                if ( n.Checked != isChecked )
                {
                    // Compared first so that unchanged children raise no AfterCheck event.
                    n.Checked = isChecked;
                }
            }
        }
    }
}
