// Stand-in for Facebook's Graph API server (headless stand-in): answers FB.API for the local user
// alone: the user node with its fields (id, name, first_name, last_name, friends), the friends edge
// (always empty) and posts to the user's edges (which need publish_actions, as on Facebook).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// Answer splits the query into a path and decoded parameters and drops a leading version
    /// segment. It accepts only "me" or the local user id with at most one edge. GETs go to
    /// UserNode or Edge, and POSTs to an edge return fresh object ids. Any other verb fails. Errors
    /// come back as Result.Failure with Graph-style text. SplitFields splits field lists at commas
    /// outside braces or parentheses.
    /// </summary>
    internal static class GraphApi
    {
        internal static Result Answer(string query, HttpMethod method)
        {
            var token = AccessToken.CurrentAccessToken;
            if (token == null)
                return Result.Failure("An active access token must be used to query information about the current user.");
            var parameters = new Dictionary<string, string>();
            var path = query ?? "";
            var q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (var pair in path.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var eq = pair.IndexOf('=');
                    var key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    parameters[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
                path = path.Substring(0, q);
            }
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (segments.Count > 0 && segments[0].StartsWith("v") && segments[0].Contains("."))
                segments.RemoveAt(0);
            if (segments.Count == 0 || (segments[0] != "me" && segments[0] != token.UserId))
                return Result.Failure("(#803) Some of the aliases you requested do not exist: " + (segments.Count == 0 ? "" : segments[0]));
            if (segments.Count > 2)
                return Result.Failure("(#100) Unknown path components: /" + string.Join("/", segments.Skip(2)));

            string fields;
            parameters.TryGetValue("fields", out fields);
            if (method == HttpMethod.GET)
                return segments.Count == 1 ? UserNode(fields) : Edge(segments[1]);
            if (method == HttpMethod.POST)
            {
                if (segments.Count == 1)
                    return Result.Failure("(#100) Unsupported post request.");
                if (!token.Permissions.Contains("publish_actions"))
                    return Result.Failure("(#200) Requires extended permission: publish_actions");
                var created = new Dictionary<string, object> { { "id", LocalFacebookUser.NewObjectId() } };
                if (segments[1] == "photos")
                    created["post_id"] = token.UserId + "_" + LocalFacebookUser.NewObjectId();
                return Result.Success(created);
            }
            return Result.Failure("(#100) Unsupported delete request.");
        }

        private static Result UserNode(string fields)
        {
            var node = new Dictionary<string, object>();
            foreach (var field in SplitFields(string.IsNullOrEmpty(fields) ? "id,name" : fields))
            {
                var name = field;
                var cut = name.IndexOfAny(new[] { '{', '.' });
                if (cut >= 0)
                    name = name.Substring(0, cut);
                switch (name)
                {
                    case "id": node["id"] = LocalFacebookUser.Id; break;
                    case "name": node["name"] = LocalFacebookUser.Name; break;
                    case "first_name": node["first_name"] = LocalFacebookUser.FirstName; break;
                    case "last_name": node["last_name"] = LocalFacebookUser.LastName; break;
                    case "friends": node["friends"] = EmptyList(); break;
                    default: return Result.Failure("(#100) Tried accessing nonexisting field (" + name + ") on node type (User)");
                }
            }
            if (!node.ContainsKey("id"))
                node["id"] = LocalFacebookUser.Id;
            return Result.Success(node);
        }

        private static Result Edge(string edge)
        {
            if (edge == "friends")
                return Result.Success(EmptyList());
            return Result.Failure("(#100) Tried accessing nonexisting field (" + edge + ") on node type (User)");
        }

        /// <summary>The local user has no friends on Facebook.</summary>
        private static Dictionary<string, object> EmptyList()
        {
            return new Dictionary<string, object>
            {
                { "data", new List<object>() },
                { "summary", new Dictionary<string, object> { { "total_count", 0 } } }
            };
        }

        /// <summary>Splits "id,name,friends{first_name,last_name}" at the commas outside braces.</summary>
        private static IEnumerable<string> SplitFields(string fields)
        {
            var depth = 0;
            var start = 0;
            for (var i = 0; i <= fields.Length; i++)
            {
                if (i == fields.Length || (fields[i] == ',' && depth == 0))
                {
                    var f = fields.Substring(start, i - start).Trim();
                    if (f.Length > 0)
                        yield return f;
                    start = i + 1;
                }
                else if (fields[i] == '{' || fields[i] == '(')
                    depth++;
                else if (fields[i] == '}' || fields[i] == ')')
                    depth--;
            }
        }
    }
}
