namespace Stetic
{
    /// <summary>
    /// Lets a Gtk.Bin built in code lay out its one child: the bin asks for the child's size and
    /// hands the child all the room it is given.
    /// </summary>
    internal class BinContainer
    {
        private Gtk.Widget child;

        public static BinContainer Attach(Gtk.Bin bin)
        {
            var container = new BinContainer();
            bin.SizeRequested += container.OnSizeRequested;
            bin.SizeAllocated += container.OnSizeAllocated;
            bin.Added += container.OnAdded;
            return container;
        }

        private void OnSizeRequested(object sender, Gtk.SizeRequestedArgs args)
        {
            if (this.child != null)
            {
                args.Requisition = this.child.SizeRequest();
            }
        }

        private void OnSizeAllocated(object sender, Gtk.SizeAllocatedArgs args)
        {
            if (this.child != null)
            {
                this.child.Allocation = args.Allocation;
            }
        }

        private void OnAdded(object sender, Gtk.AddedArgs args)
        {
            this.child = args.Widget;
        }
    }
}
