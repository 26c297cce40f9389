// Stand-in for the shell's DocumentBase (ReflectionStudio.Core is not part of this project):
// the shell creates a document, calls SetUp with its parameters and shows it.
using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    public class DocumentBase : UserControl
    {
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}
