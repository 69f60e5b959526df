// Replacement for the UnityScript runtime library (UnityScript.Lang): its growable Array and parseFloat.
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array
    {
        private readonly List<object> items = new List<object>();

        public Array(params object[] values)
        {
            items.AddRange(values);
        }

        public int length
        {
            get { return items.Count; }
            set
            {
                if (value < items.Count)
                    items.RemoveRange(value, items.Count - value);
                while (items.Count < value)
                    items.Add(null);
            }
        }

        public object this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Push(object value)
        {
            items.Add(value);
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public static implicit operator Array(System.Array values)
        {
            Array result = new Array();
            foreach (object value in values)
                result.items.Add(value);
            return result;
        }
    }

    public static class UnityBuiltins
    {
        /// <summary>
        /// Only the float overload exists here; UnityScript's parseFloat also takes a string and
        /// parses it.
        /// </summary>
        public static float parseFloat(float value)
        {
            return value;
        }
    }
}
