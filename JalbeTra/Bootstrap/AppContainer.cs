/*
 * Builds the Autofac container and exposes static Resolve methods over it. RegisterDependencies
 * must run before any Resolve call; until then the container field is null and Resolve throws
 * NullReferenceException. The settings, connection, user and version services and the shell are
 * single instances shared by every resolve, so user state held in AppUserService is seen by all
 * consumers. Data services and view models are created anew on each resolve.
 */
using Autofac;
using JalbeTra.Services;
using JalbeTra.Contracts.Data;
using JalbeTra.Contracts.General;
using JalbeTra.Services.General;

using System;

using JalbeTra.ViewModels;

namespace JalbeTra.Bootstrap
{
    public class AppContainer
    {
        private static IContainer container;

         public static void RegisterDependencies()
        {
            var containerBuilder = new ContainerBuilder();
            // Binds the release settings class to IAppSettings.
            containerBuilder.RegisterType<AppSettingsRelease>()
                        .As<IAppSettings>()
                        .SingleInstance();

            containerBuilder.RegisterType<ConnectionService>()
                        .As<IConnectionService>()
                        .SingleInstance();

            containerBuilder.RegisterType<AppUserService>()
                       .As<IAppUserService>()
                       .SingleInstance();

            containerBuilder.RegisterType<AppVersionService>()
                       .As<IAppVersionService>()
                       .SingleInstance();

            containerBuilder.RegisterType<PeriodService>()
                       .As<IPeriodService>();
          
            containerBuilder.RegisterType<LoginService>()
                       .As<ILoginService>();

            containerBuilder.RegisterType<EmployeeService>()
                       .As<IEmployeeService>();

            containerBuilder.RegisterType<AnnouncementService>()
                       .As<IAnnouncementService>();

            containerBuilder.RegisterType<LoginViewModel>();
            containerBuilder.RegisterType<NavigationViewModel>();
            containerBuilder.RegisterType<BenefitsSummaryViewModel>();
            containerBuilder.RegisterType<InvoicedClaimsViewModel>();
            containerBuilder.RegisterType<ClaimDocumentsViewModel>();
            containerBuilder.RegisterType<MakeAClaimViewModel>();
            containerBuilder.RegisterType<ClaimSubmissionSuccessViewModel>();
            containerBuilder.RegisterType<WelcomeViewModel>();
            containerBuilder.RegisterType<UpdatePasswordViewModel>();
            containerBuilder.RegisterType<AppVersionViewModel>();
            containerBuilder.RegisterType<AppShell>()
                            .SingleInstance();


            // Calling RegisterDependencies again replaces the container, and single instances from
            // the old container are not shared with the new one.
            container = containerBuilder.Build();
        }

        /// <summary>
        /// Resolving a type not registered above throws an Autofac exception.
        /// </summary>
        public static object Resolve(Type typeName)
        {
            return container.Resolve(typeName);
        }

        public static T Resolve<T>()
        {
            return container.Resolve<T>();
        }
    }
}
