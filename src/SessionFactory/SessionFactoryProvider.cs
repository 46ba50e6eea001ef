/*
 * Single shared provider that records, once, which query method the program uses and then creates
 * the matching session factory.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.SessionFactory.Concrete;

namespace Mdws2ORM.SessionFactory
{
    public class SessionFactoryProvider
    {
        public static readonly SessionFactoryProvider Instance = new SessionFactoryProvider();

        private QueryMethods? queryMethods;

        private SessionFactoryProvider()
        {
        }

        public void SetQueryMethods(QueryMethods queryMethods)
        {
            // The method can be chosen only once; a second call throws even with the same value.
            if (this.queryMethods.HasValue)
            {
                throw new InvalidOperationException("Already set query methods");
            }
            this.queryMethods = queryMethods;
        }

        public ISessionFactory MakeSessionFactory()
        {
            if (queryMethods == null)
            {
                throw new InvalidOperationException("Query methods not set");
            }

            // Besides choosing the factory, each call overwrites the static default flags on
            // ListParamBuilder and GetParamBuilder, so those defaults match the chosen method only
            // after this has run.
            switch (queryMethods.Value)
            {
                case QueryMethods.DDR:
                    ListParamBuilder.DefaultFlags = "IQP";
                    GetParamBuilder.DefaultFlags = "I";
                    return new DdrSessionFactory();
                case QueryMethods.RunRpc:
                    ListParamBuilder.DefaultFlags = "IQ";
                    GetParamBuilder.DefaultFlags = "NI";
                    return new RunRpcSessionFactory();
                default:
                    throw new InvalidOperationException();
            }
        }

    }
}
