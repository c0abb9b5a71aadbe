/*
 * Text box that can roll back an edit: before a keystroke changes the text it saves the text and
 * selection, and after a typed character, paste or Delete it asks the overridable OnTextValidating
 * whether the new text is rejected, restoring the saved state if so. Enter, Up and Down key
 * presses also become overridable calls and events. DontProcessMessage wraps the box's own text
 * and selection updates so the messages they cause are not handled as user input.
 */
using System;
using System.Windows.Forms;

namespace FantasyMaps
{
    class ValidatingTextBox : TextBox
    {
        public delegate void SampleEventHandler(object sender);

        public event SampleEventHandler OnEnterEvent;
        public event SampleEventHandler OnArrowUpEvent;
        public event SampleEventHandler OnArrowDownEvent;


        public bool Debug = false;
        private string _validText;
        private int _selectionStart;
        private int _selectionLength;
        private bool _dontProcessMessages;

        /// <summary>
        /// Returning true rejects the new text and restores the last saved state; false keeps it.
        /// </summary>
        protected virtual bool OnTextValidating(string NewText)
        {
            return false;
        }

        protected virtual void OnArrowUp()
        {
            if (this.OnArrowUpEvent!=null)
            {
                this.OnArrowUpEvent(this);
            }
        }

        protected virtual void OnArrowDown()
        {
            if (this.OnArrowDownEvent != null)
            {
                this.OnArrowDownEvent(this);
            }
        }

        protected virtual void OnEnter()
        {
            if (this.OnEnterEvent != null)
            {
                this.OnEnterEvent(this);
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            

            // The base handler runs first, so by the checks below Text already reflects this
            // message.
            base.WndProc(ref m);

            if (_dontProcessMessages) return;

            bool isDelete = m.Msg == 0x0100 && (int)m.WParam == 0x2E;
            bool isEnter = m.Msg == 0x0100 && (int)m.WParam == 13;
            bool isArrowUp = m.Msg == 0x0100 && (int)m.WParam == 38;
            bool isArrowDown = m.Msg == 0x0100 && (int)m.WParam == 40;

            if (isEnter) this.OnEnter();
            if (isArrowUp) this.OnArrowUp();
            if (isArrowDown) this.OnArrowDown();

            // The snapshot is taken on key-down, before the following WM_CHAR inserts a character;
            // Delete is skipped because its key-down has already removed text, so the older
            // snapshot stays as the rollback point.
            if ((m.Msg == 0x0100 && !isDelete)  // WM_KEYDOWN and not delete
                || m.Msg == 0x0121)
            {
                DontProcessMessage(() =>
                {
                    _validText = this.Text;
                    _selectionStart = this.SelectionStart;
                    _selectionLength = this.SelectionLength;
                });
            }
            if (m.Msg == 0x0102 // WM_CHAR
                || m.Msg == 0x0302 // WM_PASTE
                || isDelete)
            {
                string newText = null;
                DontProcessMessage(() =>
                {
                    newText = this.Text;
                });
                if (OnTextValidating(newText))
                {
                    DontProcessMessage(() =>
                    {
                        this.Text = _validText;
                        this.SelectionStart = _selectionStart;
                        this.SelectionLength = _selectionLength;
                    });
                }
            }
        }

        /// <summary>
        /// Sets the flag for the duration of action and clears it even if action throws, so WndProc
        /// calls raised inside return right after base processing.
        /// </summary>
        protected void DontProcessMessage(Action action)
        {
            _dontProcessMessages = true;
            try
            {
                action();
            }
            finally
            {
                _dontProcessMessages = false;
            }
        }
    }
}
