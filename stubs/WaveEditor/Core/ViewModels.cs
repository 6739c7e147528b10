// Stand-in for the editor's view models (WaveEditor.Core.ViewModels): an object seen as the list
// of its public read-write properties, which the property panel stand-in edits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WaveEditor.Core.ViewModels
{
    public class SimpleObjectVM
    {
        /// <summary>
        /// The parent is the view model of the object holding this one; the stand-in shows no
        /// nested objects, so it is not kept.
        /// </summary>
        public SimpleObjectVM(object instance, SimpleObjectVM parent)
        {
            this.Instance = instance;
            this.Properties = instance.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .Select(p => new PropertyVM(instance, p))
                .ToList();
        }

        public object Instance { get; private set; }

        public List<PropertyVM> Properties { get; private set; }
    }

    /// <summary>
    /// One property of one instance; Value reads and writes it on that instance.
    /// </summary>
    public class PropertyVM
    {
        private readonly object instance;

        private readonly PropertyInfo property;

        public PropertyVM(object instance, PropertyInfo property)
        {
            this.instance = instance;
            this.property = property;
        }

        public string Name
        {
            get { return this.property.Name; }
        }

        public Type PropertyType
        {
            get { return this.property.PropertyType; }
        }

        public object Value
        {
            get { return this.property.GetValue(this.instance); }
            set { this.property.SetValue(this.instance, value); }
        }
    }
}
