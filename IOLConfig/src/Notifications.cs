using System;
using System.Collections.Generic;

namespace IOLConfig
{
    /// <summary>
    /// Connection health shown in the status bar, as passed to SetHealth: 1 good, 2 invalid
    /// data, 3 error.
    /// </summary>
    public enum Health
    {
        NORMAL = 1,
        USB_ERR = 3
    }

    /// <summary>
    /// The lines of the notifications window. AddedItem is raised for every new line.
    /// </summary>
    public class NotificationCls
    {
        private readonly List<string> _lines = new List<string>();
        private readonly object _linesLock = new object();

        public event EventHandler AddedItem;

        public NotificationCls()
        {
        }

        public void AddLine(string line)
        {
            lock (_linesLock)
            {
                _lines.Add(line);
            }
            AddedItem?.Invoke(this, EventArgs.Empty);
        }

        public string GetAllNotes()
        {
            lock (_linesLock)
            {
                return string.Join(Environment.NewLine, _lines);
            }
        }

        public void ClearAllNotes()
        {
            lock (_linesLock)
            {
                _lines.Clear();
            }
            AddedItem?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Keeps the connection health (see Health) and raises ChangedConnHealth when it is set.
    /// </summary>
    public class ConnHealth
    {
        private int _health = (int)Health.NORMAL;

        public event EventHandler ChangedConnHealth;

        public ConnHealth()
        {
        }

        public int GetHealth()
        {
            return _health;
        }

        public void SetHealth(int health)
        {
            _health = health;
            ChangedConnHealth?.Invoke(this, EventArgs.Empty);
        }
    }
}
