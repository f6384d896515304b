using App.Platform.Api.Network;
using App.Platform.Ioc;

namespace App.Platform.Api
{
	/// <summary>Base of the API controllers: each call goes through the registered <see cref="IServiceClient"/>.</summary>
	public abstract class Controller
	{
		/// <summary>Looked up on every use, so swapping the registered client affects existing controllers too.</summary>
		protected IServiceClient ServiceClient => Resolver.Resolve<IServiceClient>();
	}
}
