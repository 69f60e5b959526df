namespace CompilerGenerated {
    [System.Serializable]
    internal sealed class FloatArgumentAdapter {
        protected ObjectCallback Target;
        public FloatArgumentAdapter(ObjectCallback from) => Target = from;
        /// <summary>
        /// Drops the second argument and passes only the float to the wrapped callback.
        /// </summary>
        public void Invoke(float arg1, object arg2) => Target.Invoke(arg1);
        /// <summary>
        /// Returns a delegate bound to a new adapter, which holds the callback.
        /// </summary>
        public static System.Action<float, object> Adapt(ObjectCallback from) => new System.Action<float, object>(new FloatArgumentAdapter(from).Invoke);
    }
}
