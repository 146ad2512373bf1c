/*
 * Wraps a click handler so it runs once per burst: a click sets a flag, later clicks are ignored
 * while it is set, and every click starts an 800 ms Reset, so the earliest pending Reset clears
 * it.
 */
using System;
using System.Threading.Tasks;

namespace BrameVel.Utilities
{
    public class SingleClick
    {
        private bool hasClicked;
        private Action<object, EventArgs> _setClick;

        public SingleClick(Action<object, EventArgs> setClick)
        {
            this._setClick = setClick;
        }

        public void Click(object s, EventArgs e)
        {
            if (!this.hasClicked)
            {
                this._setClick(s, e);
                this.hasClicked = true;
            }
            this.Reset();
        }

        private async void Reset()
        {
            await Task.Delay(800);
            await Task.Run(() => { this.hasClicked = false; });
        }
    }
}
