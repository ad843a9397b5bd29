/*
 * Authenticates each Web API request before it reaches the rest of the pipeline. It decodes a
 * Basic header into a name and a password and matches them against the configured users. On no
 * match it answers 401 with a Basic challenge. Otherwise, and for requests without that header, it
 * sets one principal on both the request context and the thread, then passes the request on.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Dallerel.Helper.Setting;

namespace SeldaVia.Hq
{
    /// <summary>
    /// Checks an Authorization: Basic header against the Users setting; the request's principal gets
    /// the user's name, roles and EmployeeId claim. A request without the header stays anonymous.
    /// </summary>
    public class BasicAuthenticationHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var identity = new ClaimsIdentity();
            var header = request.Headers.Authorization;
            if (header != null && header.Scheme == "Basic")
            {
                // Split with a count of 2 keeps colons in the password, so "u:a:b" gives "u" and
                // "a:b". An empty parameter decodes to "", which is one part, so no user matches.
                // Invalid Base64 throws FormatException.
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter ?? "")).Split(new[] { ':' }, 2);
                var user = SettingHelper.SettingModel.Users.FirstOrDefault(x => pair.Length == 2 && x.UserName == pair[0] && x.Password == pair[1]);
                if (user == null)
                {
                    var response = request.CreateResponse(HttpStatusCode.Unauthorized);
                    response.Headers.WwwAuthenticate.Add(new AuthenticationHeaderValue("Basic"));
                    return Task.FromResult(response);
                }

                identity = new ClaimsIdentity(user.Roles.Select(x => new Claim(ClaimTypes.Role, x)), "Basic");
                identity.AddClaim(new Claim(ClaimTypes.Name, user.UserName));
                identity.AddClaim(new Claim("EmployeeId", user.EmployeeId.ToString()));
            }

            var principal = new ClaimsPrincipal(identity);
            request.GetRequestContext().Principal = principal;
            Thread.CurrentPrincipal = principal;
            return base.SendAsync(request, cancellationToken);
        }
    }
}
