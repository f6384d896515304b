/*
 * Builds an empty response of any response type, even one with a non-public constructor, carrying
 * only the given status.
 */
using System;

namespace App.Platform.Api.Network
{
	internal static class Responses
	{
		public static TResponse Create<TResponse>(StatusCode statusCode)
			where TResponse : ResponseMessage
		{
			var response = (TResponse)Activator.CreateInstance(typeof(TResponse), true);
			response.StatusCode = statusCode;

			return response;
		}
	}
}
