/*
 * Interface combining list and ordered-dictionary access with type-test flags and typed getters
 * for int, long, double, boolean and string values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;


namespace LitJson {

    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsInt         { get; }
        bool IsLong        { get; }
        bool IsDouble      { get; }
        bool IsBoolean     { get; }
        bool IsString      { get; }

        /// <summary>
        /// Each getter pairs with the matching Is flag above.
        /// </summary>
        int    GetInt      ();
        long   GetLong     ();
        double GetDouble   ();
        bool   GetBoolean  ();
        string GetString   ();
    }
}
