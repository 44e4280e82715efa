/*
 * Turns key/value pairs into JSON text by hand, without a JSON library. JsonObject gathers pairs
 * through Put and writes them in ToJsonString, handing nested IJsonSerializer values to their own
 * ToJsonString. JsonObjectArray wraps a list of JsonObject and joins their outputs inside square
 * brackets.
 */
using System.Collections.Generic;
using System.Text;

namespace Nex8Tracking.Internal.Serialize {
	/// <summary>
	/// Builds a flat JSON object by hand; only int, float, double, string and IJsonSerializer
	/// values are written, and keys are written with no escaping.
	/// </summary>
	public class JsonObject : IJsonSerializer {
		private Dictionary<string, object> keyValuePairs;

		public JsonObject() {
			keyValuePairs = new Dictionary<string, object>();
		}

		internal void Put(string key, object value) {
			// Uses indexer assignment, so putting a key again replaces its value instead of
			// throwing.
			keyValuePairs[key] = value;
		}

		public string ToJsonString() {
			// An empty object yields an empty string, not {}.
			if (keyValuePairs.Count == 0) {
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append("{");
			// Pairs come out in Dictionary enumeration order, which is not guaranteed to match the
			// order of the Put calls.
			foreach (KeyValuePair<string,object> kvp in keyValuePairs){
				sb.Append("\"" + kvp.Key + "\"");
				sb.Append(": ");
				object objValue = kvp.Value;
				if (IsNumericValue(objValue)){
					// Invariant culture keeps the decimal point, so 1.5 is written as 1.5 and
					// never as 1,5.
					sb.Append(System.Convert.ToString(objValue, System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (objValue is string){
					sb.Append("\"" + EscapeString((string)objValue) + "\"");
				}
				else if (objValue is IJsonSerializer){
					sb.Append(((IJsonSerializer)objValue).ToJsonString());
				}
				sb.Append(",");
			}

			// remove the last ','
			sb.Remove(sb.Length - 1, 1);
			sb.Append("}");
			return sb.ToString();
		}

		private static bool IsNumericValue(object value) {
			return (value is int || value is float || value is double);
		}

		private static string EscapeString(string s) {
			StringBuilder esc = new StringBuilder(s.Length);
			foreach (char c in s) {
				switch (c) {
					case '"': esc.Append("\\\""); break;
					case '\\': esc.Append("\\\\"); break;
					case '\n': esc.Append("\\n"); break;
					case '\r': esc.Append("\\r"); break;
					case '\t': esc.Append("\\t"); break;
					default:
						if (c < ' ') {
							esc.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else {
							esc.Append(c);
						}
						break;
				}
			}
			return esc.ToString();
		}
	}

	internal class JsonObjectArray : System.Collections.ObjectModel.ReadOnlyCollection<JsonObject>, IJsonSerializer {
		/// <summary>
		/// ReadOnlyCollection wraps the given list rather than copying it, so later changes to that
		/// list show up in the output.
		/// </summary>
		internal JsonObjectArray(List<JsonObject> list)
			: base(list) {
		}

		public string ToJsonString() {
			if (this.Count == 0) {
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("[");
			foreach (JsonObject jobj in this) {
				sb.Append(jobj.ToJsonString());
				sb.Append(",");
			}
			sb.Remove(sb.Length - 1, 1);
			sb.Append("]");
			return sb.ToString();
		}
	}
}
