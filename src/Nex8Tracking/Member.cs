/*
 * Describes a member profile as a JsonObject built through a chained Builder, whose Build passes
 * the builder to the private constructor. Sex, occupation, residence and account id are always
 * written. Generation and birth time are left out while they still hold their unset values.
 */
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking { 
	public sealed class Member : JsonObject {
        public enum Generation {
            Tenth = 10,
            Twenties = 20,
            Thirties = 30,
            Forties = 40,
            Fifties = 50,
            Sixties = 60,
            SeventiesOver = 70 // for over seventies
        };

		public enum Sex {
			Male = 1,
			Female = 2
		};

		private Member(Builder builder) {
			// Sex is always written as its number. A builder that never set it writes 0, because
			// the enum field defaults to 0 and no Sex member has that value.
			Put("sx", (int)builder.Sex);
			// Generation 0 means unset. A set value writes its decade number, so Thirties gives
			// 30.
			if (builder.Generation != 0) {
				Put("gn", (int)builder.Generation);
			}

			if (builder.BirthTime != int.MinValue) {
				Put("bt", builder.BirthTime);
			}

			Put("oc", builder.Occupation);
			Put("pf", builder.Residence);
			Put("ac", builder.AccountId);
		}

		public class Builder {
			private Sex sex;
			private Generation generation;
			/// <summary>
			/// int.MinValue marks an unset birth time and makes the constructor skip the bt key.
			/// </summary>
			private int birthTime = int.MinValue;
			private string occupation = string.Empty;
			private string residence = string.Empty;
			private string accountId = string.Empty;

			public Builder() {
			}

			public Builder SetSex(Sex sex) {
				this.sex = sex;
				return this;
			}

			public Builder SetGeneration(Generation generation) {
				this.generation = generation;
				return this;
			}

			public Builder SetBirthTime(int birthTime) {
				this.birthTime = birthTime;
				return this;
			}

			public Builder SetOccupation(string occupation) {
				this.occupation = occupation;
				return this;
			}

			public Builder SetResidence(string residence) {
				this.residence = residence;
				return this;
			}

			public Builder SetAccountId(string accountId) {
				this.accountId = accountId;
				return this;
			}

			public Member Build() {
				return new Member(this);
			}

			internal Sex Sex { get { return sex; } }
			internal Generation Generation { get { return generation; } }
			internal int BirthTime { get { return birthTime; } }
			internal string Occupation { get { return occupation; } }
			internal string Residence { get { return residence; } }
			internal string AccountId { get { return accountId; } }
		}
	}
}
