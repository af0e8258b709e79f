/*
 * DataTemplate subclass whose three constructors pass their arguments straight to the matching
 * base constructors and add no behavior.
 */
using System;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRADataTemplate : DataTemplate
    {
        public SOLRITRADataTemplate() : base()
        {
        }

        public SOLRITRADataTemplate(Func<object> loadTemplate) : base(loadTemplate)
        {
        }

        public SOLRITRADataTemplate(Type type) : base(type)
        {
        }
    }
}
