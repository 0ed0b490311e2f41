// Stands in for the portal's REST API (requisitions, organizations, job fields, candidate login and
// profile) and its two SharePoint lists (employers, categories, as GetListItems SOAP replies).
// Every answer is computed from the JSON files of the data folder, read on each request.
using System.Net.Http.Headers;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace PortalServer
{
    static class PortalApi
    {
        const string RequisitionApi = "/secure/hr/requisition/1.0.0";
        const string CandidateApi = "/secure/hr/candidate/1.0.0/candidates";
        const string ListApi = "/secure/hr/1.0.0/list";
        static readonly string[] Languages = { "en", "en-gb" };
        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Map(WebApplication app, string dataFolder)
        {
            JsonNode Read(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, name + ".json")));
            string Updated(string name) => File.GetLastWriteTimeUtc(Path.Combine(dataFolder, name + ".json")).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

            // The API gateway checks the Basic credentials of every request before anything else.
            app.Use(async (context, next) =>
            {
                var credentials = Read("credentials");
                if (BasicCredentials(context.Request) != (string)credentials["Username"] + ":" + (string)credentials["Password"])
                {
                    context.Response.Headers.WWWAuthenticate = "Basic realm=\"portal\"";
                    await Error(401, "Invalid credentials").ExecuteAsync(context);
                    return;
                }
                await next();
            });

            app.MapGet(RequisitionApi + "/{name}/{lang}", (string name, string lang) =>
            {
                lang = lang.ToLowerInvariant();
                if (!Languages.Contains(lang))
                {
                    return Error(404, "No data for language " + lang);
                }
                switch (name.ToLowerInvariant())
                {
                    case "requisitions":
                        var fields = Read("fields").AsObject();
                        fields["Organization"] = Read("organizations");
                        fields["JobField"] = Read("jobfields");
                        var postings = Read("postings").AsArray().Select(posting => (JsonNode)Posting(posting.AsObject(), fields, lang));
                        return Json(new JsonObject { ["TimeUpdated"] = Updated("postings"), ["Requisitions"] = new JsonArray(postings.ToArray()) });
                    case "organizations":
                    case "jobfields":
                        // The app reads both lists through OrganizationsResponse, so both come under
                        // "Organizations".
                        var entries = Read(name.ToLowerInvariant()).AsArray().Select(entry => (JsonNode)Entry(entry, lang));
                        return Json(new JsonObject { ["TimeUpdated"] = Updated(name.ToLowerInvariant()), ["Organizations"] = new JsonArray(entries.ToArray()) });
                    default:
                        return Error(404, "No resource " + name);
                }
            });

            app.MapPost(CandidateApi + "/{email}/login", (string email, HttpRequest request) =>
            {
                var candidate = Candidate(Read("candidates"), email);
                if (candidate == null)
                {
                    return Error(404, "Candidate not found");
                }
                if (request.Headers["Access-Token"] != (string)candidate["Password"])
                {
                    return Error(401, "Invalid email or password");
                }
                return Json(new JsonObject { ["token"] = (string)candidate["Token"] });
            });

            app.MapGet(CandidateApi + "/{email}", (string email, HttpRequest request) =>
            {
                var candidate = Candidate(Read("candidates"), email);
                if (candidate == null)
                {
                    return Error(404, "Candidate not found");
                }
                if (request.Headers["Access-Token"] != (string)candidate["Token"])
                {
                    return Error(401, "Invalid access token");
                }
                // The first tag of Accept-Language picks the language of the descriptions.
                var lang = request.Headers.AcceptLanguage.ToString().Split(',', ';')[0].Trim().ToLowerInvariant();
                lang = Languages.Contains(lang) ? lang : "en";
                var fields = Read("fields");
                var profile = candidate["Profile"].DeepClone().AsObject();
                profile["EmailAddress"] = (string)candidate["Email"];
                foreach (var study in profile["Studies"]?.AsArray() ?? new JsonArray())
                {
                    study["StudyLevelDescription"] = Text(Find(fields["EducationLevel"], "Number", study["StudyLevelNumber"])?["Description"], lang);
                }
                foreach (var reference in profile["References"]?.AsArray() ?? new JsonArray())
                {
                    reference["RelationshipLengthDescription"] = Text(Find(fields["RelationshipLength"], "Number", reference["RelationshipLengthNumber"])?["Description"], lang);
                }
                return Json(profile);
            });

            app.MapGet(ListApi + "/{name}", (string name) =>
            {
                name = name.ToLowerInvariant();
                if (name != "employers" && name != "categories")
                {
                    return Error(404, "List does not exist");
                }
                return Results.Text(ListItemsResponse(Read(name).AsArray()), "text/xml; charset=utf-8");
            });
        }

        /// <summary>
        /// "user:password" from a Basic Authorization header, or null.
        /// </summary>
        static string BasicCredentials(HttpRequest request)
        {
            if (!AuthenticationHeaderValue.TryParse(request.Headers.Authorization, out var header)
                || !string.Equals(header.Scheme, "Basic", StringComparison.OrdinalIgnoreCase) || header.Parameter == null)
            {
                return null;
            }
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        static JsonNode Candidate(JsonNode candidates, string email)
        {
            return candidates.AsArray().FirstOrDefault(c => string.Equals((string)c["Email"], email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A posting in the language: each coded attribute becomes a one-element list of its
        /// Number, Code and Description; texts given per language take that language's text.
        /// </summary>
        static JsonObject Posting(JsonObject posting, JsonObject fields, string lang)
        {
            var result = new JsonObject();
            foreach (var (key, value) in posting)
            {
                if (fields.ContainsKey(key))
                {
                    var entry = Find(fields[key], "Code", value);
                    result[key] = entry == null ? new JsonArray() : new JsonArray(Entry(entry, lang));
                }
                else
                {
                    result[key] = Text(value, lang);
                }
            }
            return result;
        }

        static JsonObject Entry(JsonNode entry, string lang)
        {
            return new JsonObject
            {
                ["Number"] = (string)entry["Number"],
                ["Code"] = (string)entry["Code"],
                ["Description"] = Text(entry["Description"], lang)
            };
        }

        static JsonNode Find(JsonNode list, string key, JsonNode value)
        {
            return value == null ? null : list.AsArray().FirstOrDefault(entry => (string)entry[key] == (string)value);
        }

        /// <summary>
        /// A text is either the same in every language or an object keyed by language.
        /// </summary>
        static JsonNode Text(JsonNode value, string lang)
        {
            return value is JsonObject byLanguage ? byLanguage[lang]?.DeepClone() : value?.DeepClone();
        }

        /// <summary>
        /// The SharePoint Lists.asmx GetListItems reply: one z:row per list item, each column an
        /// ows_ attribute; empty columns are left out, as SharePoint does.
        /// </summary>
        static string ListItemsResponse(JsonArray items)
        {
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace sharepoint = "http://schemas.microsoft.com/sharepoint/soap/";
            XNamespace rs = "urn:schemas-microsoft-com:rowset";
            XNamespace z = "#RowsetSchema";
            var rows = items.Select(item => new XElement(z + "row",
                item.AsObject()
                    .Where(column => column.Value != null && column.Value.ToString() != "")
                    .Select(column => new XAttribute("ows_" + column.Key,
                        column.Value.GetValueKind() == JsonValueKind.String ? (string)column.Value : column.Value.ToJsonString()))));
            var document = new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                new XElement(soap + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", soap),
                    new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
                    new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
                    new XElement(soap + "Body",
                        new XElement(sharepoint + "GetListItemsResponse",
                            new XElement(sharepoint + "GetListItemsResult",
                                new XElement(sharepoint + "listitems",
                                    new XAttribute(XNamespace.Xmlns + "s", "uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882"),
                                    new XAttribute(XNamespace.Xmlns + "dt", "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882"),
                                    new XAttribute(XNamespace.Xmlns + "rs", rs),
                                    new XAttribute(XNamespace.Xmlns + "z", z),
                                    new XElement(rs + "data", new XAttribute("ItemCount", items.Count), rows)))))));
            return document.Declaration + document.ToString(SaveOptions.DisableFormatting);
        }

        static IResult Json(JsonNode body)
        {
            return Results.Text(body.ToJsonString(Plain), "application/json; charset=utf-8");
        }

        static IResult Error(int status, string message)
        {
            return Results.Text(new JsonObject { ["status"] = status, ["message"] = message }.ToJsonString(), "application/json; charset=utf-8", null, status);
        }
    }
}
