/*
 * Event data wrapping a non-null Position; the same object is stored, not a copy.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            this.Position = position;
        }

        public Position Position { get; private set; }
    }
}
