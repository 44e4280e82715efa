/*
 * Reflection metadata for a mapped field or property, plus delegate shapes for exporting to a
 * JsonWriter, importing converted values, and creating IJsonWrapper instances.
 */
using System;
using System.Reflection;


namespace LitJson {

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }

    /// <summary>
    /// Internal untyped forms sit beside public generic ones.
    /// </summary>
    internal delegate void ExporterFunc    (object obj, JsonWriter writer);
    public   delegate void ExporterFunc<T> (T obj, JsonWriter writer);

    internal delegate object ImporterFunc                (object input);
    public   delegate TValue ImporterFunc<TJson, TValue> (TJson input);

    public delegate IJsonWrapper WrapperFactory ();
}
