using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Mono's WCF builds the serializer of a synchronous operation without the operation's known
    /// types, so the contract's ServiceKnownType(typeof(object[])) would be ignored and an object[]
    /// in an object slot would not serialize. This behavior adds the operation's known types.
    /// </summary>
    public class KnownTypesSerializerOperationBehavior : DataContractSerializerOperationBehavior
    {
        private OperationDescription operation;

        public KnownTypesSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
            this.operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, String name, String ns, IList<Type> knownTypes)
        {
            List<Type> types = new List<Type>(operation.KnownTypes);
            if (knownTypes != null)
            {
                types.AddRange(knownTypes);
            }
            return base.CreateSerializer(type, name, ns, types);
        }

        /// <summary>
        /// Replaces the serializer behavior of every operation of the endpoint by this one.
        /// </summary>
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerOperationBehavior(operation));
            }
        }
    }
}
