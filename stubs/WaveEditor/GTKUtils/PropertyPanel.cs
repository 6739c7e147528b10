// Stand-in for the editor's GTK helpers (WaveEditor.GTKUtils): the property grid and the pixbuf
// loader. The grid is a small working one: a row per property, each with an editor for its type.
using System;
using WaveEditor.Core.ViewModels;

namespace WaveEditor.GTKUtils.Helpers
{
    public static class PixbufHelper
    {
        public static Gdk.Pixbuf GetPixbuf(string path)
        {
            return new Gdk.Pixbuf(path);
        }
    }
}

namespace WaveEditor.GTKUtils.Widgets
{
    /// <summary>
    /// Raised by PropertyPanel once an edit is written to the instance.
    /// </summary>
    public class PropertyChangedHandler : EventArgs
    {
        public PropertyChangedHandler(PropertyVM property)
        {
            this.Property = property;
        }

        public PropertyVM Property { get; private set; }
    }

    /// <summary>
    /// Shows one row per property of CurrentInstance: its name and an editor (a check button for
    /// bool, a combo for enums, a spin button for numbers, an entry for strings and a read-only
    /// label for any other type).
    /// </summary>
    public class PropertyPanel : Gtk.VBox
    {
        private SimpleObjectVM currentInstance;

        private int mask;

        public PropertyPanel()
            : base(false, 6)
        {
        }

        public event EventHandler<PropertyChangedHandler> PropertyChanged;

        public SimpleObjectVM CurrentInstance
        {
            get
            {
                return this.currentInstance;
            }

            set
            {
                this.currentInstance = value;
                this.Rebuild();
            }
        }

        /// <summary>
        /// Bit i set hides the i-th property; 0 hides none.
        /// </summary>
        public int Mask
        {
            get
            {
                return this.mask;
            }

            set
            {
                this.mask = value;
                this.Rebuild();
            }
        }

        /// <summary>
        /// The rows shown.
        /// </summary>
        public int NumProperties { get; private set; }

        private void Rebuild()
        {
            foreach (Gtk.Widget child in this.Children)
            {
                this.Remove(child);
                child.Destroy();
            }

            this.NumProperties = 0;
            if (this.currentInstance == null)
            {
                return;
            }

            for (int i = 0; i < this.currentInstance.Properties.Count; i++)
            {
                if ((this.mask & (1 << i)) != 0)
                {
                    continue;
                }

                PropertyVM property = this.currentInstance.Properties[i];
                var row = new Gtk.HBox(false, 6);
                var label = new Gtk.Label(property.Name) { Xalign = 0, WidthRequest = 130 };
                row.PackStart(label, false, false, 0);
                row.PackStart(this.CreateEditor(property), true, true, 0);
                this.PackStart(row, false, false, 0);
                // Only the rows are shown: whether the panel itself shows is its owner's choice.
                row.ShowAll();
                this.NumProperties++;
            }
        }

        private Gtk.Widget CreateEditor(PropertyVM property)
        {
            Type type = property.PropertyType;
            object value = property.Value;
            if (type == typeof(bool))
            {
                var check = new Gtk.CheckButton { Active = (bool)value };
                check.Toggled += (sender, e) => this.Write(property, check.Active);
                return check;
            }

            if (type.IsEnum)
            {
                Gtk.ComboBox combo = Gtk.ComboBox.NewText();
                string[] names = Enum.GetNames(type);
                foreach (string name in names)
                {
                    combo.AppendText(name);
                }

                combo.Active = Array.IndexOf(names, value.ToString());
                combo.Changed += (sender, e) => this.Write(property, Enum.Parse(type, combo.ActiveText));
                return combo;
            }

            if (type.IsPrimitive && type != typeof(char))
            {
                bool integral = type != typeof(float) && type != typeof(double);
                var spin = new Gtk.SpinButton(-1e9, 1e9, 1) { Digits = integral ? 0u : 2u };
                spin.Value = Convert.ToDouble(value);
                spin.ValueChanged += (sender, e) => this.Write(property, Convert.ChangeType(spin.Value, type));
                return spin;
            }

            if (type == typeof(string))
            {
                var entry = new Gtk.Entry((string)value ?? string.Empty);
                entry.Changed += (sender, e) => this.Write(property, entry.Text);
                return entry;
            }

            return new Gtk.Label(Convert.ToString(value)) { Xalign = 0, Selectable = true };
        }

        private void Write(PropertyVM property, object value)
        {
            property.Value = value;
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedHandler(property));
            }
        }
    }
}
