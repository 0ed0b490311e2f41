/*
 * Holds a group title and its content as rows of key-value string pairs; Content starts empty,
 * never null.
 */
using System.Collections.Generic;

namespace VelreRen.Core.Models
{
    public class UserProfileItem
    {
        public string GroupTitle { get; set; }
        public List<List<KeyValuePair<string, string>>> Content { get; set; } = new List<List<KeyValuePair<string, string>>>();
    }
}
