/*
 * Declares AddWindow, a parameterless void delegate type in the views namespace.
 */
using System.Windows.Forms;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.Views
{
    public delegate void AddWindow();
 

}
