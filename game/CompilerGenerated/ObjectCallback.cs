namespace CompilerGenerated {
    /// <summary>
    /// A callback taking one boxed value; FloatArgumentAdapter wraps it.
    /// </summary>
    [System.Serializable]
    public delegate void ObjectCallback(object arg);
}
