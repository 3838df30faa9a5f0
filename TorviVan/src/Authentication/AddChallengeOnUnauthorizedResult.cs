/*
 * Wraps another action result and, after it runs, adds the given WWW-Authenticate challenge to a
 * 401 response unless a challenge with the same scheme is already there; any other status passes
 * through unchanged.
 */
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace TorviVan.Authentication
{
	public class AddChallengeOnUnauthorizedResult : IHttpActionResult
	{
		public AddChallengeOnUnauthorizedResult(AuthenticationHeaderValue challenge, IHttpActionResult innerResult)
		{
			Challenge = challenge;
			InnerResult = innerResult;
		}

		public AuthenticationHeaderValue Challenge { get; private set; }

		public IHttpActionResult InnerResult { get; private set; }

		public async Task<System.Net.Http.HttpResponseMessage> ExecuteAsync(
			CancellationToken cancellationToken)
		{
			var response = await InnerResult.ExecuteAsync(cancellationToken);

			if (response.StatusCode == HttpStatusCode.Unauthorized
				&& !response.Headers.WwwAuthenticate.Any((h) => h.Scheme == Challenge.Scheme))
			{
				response.Headers.WwwAuthenticate.Add(Challenge);
			}

			return response;
		}
	}
}
