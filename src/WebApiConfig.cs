/*
 * Configures Web API: one mapper built once and shared by every request, attribute routes,
 * BasicAuthenticationHandler in the message pipeline, and an activator that creates the controller
 * for each request. The activator reads the static Mapper, so Register wires that one mapper into
 * every controller it builds.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using AutoMapper;
using Dallerel.Models.Dto.Common.Store;
using MSPOSL2S;
using SeldaVia.Hq.Controllers;

namespace SeldaVia.Hq
{
    public static class WebApiConfig
    {
        public static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<Supplier, Dallerel.Models.Dto.Hq.SupplierDto>();
            cfg.CreateMap<StoreDto, Store>();
            // Each self-map copies all members but Id, so mapping onto an existing row leaves that
            // row's key unchanged.
            cfg.CreateMap<HqBatch, HqBatch>().ForMember(x => x.Id, o => o.Ignore());
            cfg.CreateMap<HqTransaction, HqTransaction>().ForMember(x => x.Id, o => o.Ignore());
            cfg.CreateMap<HqTenderEntry, HqTenderEntry>().ForMember(x => x.Id, o => o.Ignore());
            cfg.CreateMap<HqFranchiseBatch, HqFranchiseBatch>().ForMember(x => x.Id, o => o.Ignore());
            cfg.CreateMap<HqFranchiseTransaction, HqFranchiseTransaction>().ForMember(x => x.Id, o => o.Ignore());
            cfg.CreateMap<HqFranchiseTenderEntry, HqFranchiseTenderEntry>().ForMember(x => x.Id, o => o.Ignore());
        }).CreateMapper();

        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
            config.MessageHandlers.Add(new BasicAuthenticationHandler());
            config.Services.Replace(typeof(IHttpControllerActivator), new HqControllerActivator());
        }

        /// <summary>
        /// Builds each HqController with a new data context, disposed with the request, and the one mapper.
        /// </summary>
        private class HqControllerActivator : IHttpControllerActivator
        {
            public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor, Type controllerType)
            {
                var context = MsPosDataClassesDataContext.Create();
                request.RegisterForDispose(context);
                // controllerType is ignored, so every route is served by an HqController.
                return new HqController(context, Mapper);
            }
        }
    }
}
