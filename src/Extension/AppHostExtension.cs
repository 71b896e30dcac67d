/*
 * Registers hosted services as singletons in a service collection, then starts or stops every
 * registered one from the built provider, so Start and Stop reach the same instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Resto.Front.Api.PrivatBankPlugin.Interfaces;
using System;
using System.Linq;

namespace Resto.Front.Api.PrivatBankPlugin.Extension
{
    internal static class AppHostExtension
    {
        public static IServiceCollection AddHostedService<THostedService>(this IServiceCollection services)
            where THostedService : class, IHostedService
        {
            if (services == null)
            {
                throw new ArgumentNullException();
            }

            // TryAddEnumerable skips an implementation type already registered for IHostedService,
            // so adding one type twice still registers and starts it once.
            services.TryAddEnumerable(ServiceDescriptor.Singleton<IHostedService, THostedService>());

            return services;
        }

        public static void StartHost(this IServiceProvider services)
        {
            foreach (IHostedService hostedService in services.GetServices<IHostedService>())
            {
                hostedService.Start();
            }
        }

        public static void StopHost(this IServiceProvider services)
        {
            // Reversed so the last service started is the first one stopped.
            foreach (IHostedService hostedService in services.GetServices<IHostedService>().Reverse())
            {
                hostedService.Stop();
            }
        }
    }
}
