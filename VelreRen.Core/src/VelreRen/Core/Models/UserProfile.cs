/*
 * Reads fields out of a profile stored as titled groups, each holding a list of entries whose
 * items carry a Key and a Value. Name, Email and MobilePhone search the "Personal Information"
 * group: Name in its first entry, the other two in its last. FirstName and LastName split Name.
 * GetActiveExperience fills a UserExperience from the last entry of the "Work Experience" group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelreRen.Core.Models
{
	public class UserProfile
	{
		/// <summary>
		/// Starts as an empty list, so the getters run against no groups rather than null when
		/// nothing has been assigned.
		/// </summary>
		public List<UserProfileItem> Profile { get; set; }  = new List<UserProfileItem>();

		/// <summary>
		/// Null when the group, its first entry or the key is absent.
		/// </summary>
		public string Name {
			get {
				return Profile
					.FirstOrDefault(x =>
						x.GroupTitle == "Personal Information"
					)
					?.Content.FirstOrDefault()
					?.FirstOrDefault(x =>
						x.Key == "Full Name"
					)
					.Value;
			}
		}

		public string Email {
			get {
				return Profile
					.FirstOrDefault(x =>
						x.GroupTitle == "Personal Information"
					)
					?.Content.LastOrDefault()
					?.FirstOrDefault(x =>
						x.Key == "Email Address"
					)
					.Value;
			}
		}

		public string MobilePhone {
			get {
				return Profile
					.FirstOrDefault(x =>
						x.GroupTitle == "Personal Information"
					)
					?.Content.LastOrDefault()
					?.FirstOrDefault(x =>
						x.Key == "Mobile Phone Number"
					)
					.Value;
			}
		}

		public string FirstName {
			get {
				// Splits on single spaces, so "Ana Maria Silva" gives "Ana". A one-word name gives
				// that word for both FirstName and LastName, and a null or empty Name gives an
				// empty string.
				return
					!string.IsNullOrEmpty(Name) ?
					Name.Split(" ".ToCharArray()).FirstOrDefault()
					: string.Empty;
			}
		}

		public string LastName {
			get {
				// Takes the last piece, so "Ana Maria Silva" gives "Silva" and middle names appear
				// in neither property.
				return
					!string.IsNullOrEmpty(Name) ?
					Name.Split(" ".ToCharArray()).LastOrDefault() :
					string.Empty;
			}
		}

		public UserExperience GetActiveExperience()
		{
			// When there is no "Work Experience" group, this new object is returned with all
			// fields at their defaults.
			var activeJob = new UserExperience();

			// Any exception inside the try is swallowed. Fields assigned before it keep their
			// values and later ones stay at their defaults (null strings, false).
			try {
				var jobs = Profile.FirstOrDefault(x => x.GroupTitle == "Work Experience");

				if (jobs != null) {
					// The last entry in the group is treated as the active job, so which job that
					// is depends on the stored order.
					var lastJob = jobs.Content.LastOrDefault();

					activeJob.Employer = lastJob.FirstOrDefault(x => x.Key == "Employer").Value;
					activeJob.JobTitle = lastJob.FirstOrDefault(x => x.Key == "Job Function").Value;
					// True only when the value is "yes" in any letter case, such as "Yes" or
					// "YES".
					activeJob.IsCurrentJob = lastJob.FirstOrDefault(x => x.Key == "Current Job").Value.ToLower() == "yes";
					activeJob.BeginDate = lastJob.FirstOrDefault(x => x.Key == "Start Date").Value;
					activeJob.EndDate = lastJob.FirstOrDefault(x => x.Key == "End Date").Value;
					activeJob.Achievements = lastJob.FirstOrDefault(x => x.Key == "Achievements").Value;
                }
			} catch {}

			return activeJob;
		}
	}

	public class UserExperience
	{
		public string Employer { get; set; }
		public string JobTitle { get; set; }
		public bool IsCurrentJob { get; set; }
		public string EndDate { get; set; }
		public string BeginDate { get; set; }
		public string Achievements { get; set; }
		public UserExperience() { }
	}
}
