using System;
using Midas;
using Microsoft.Win32;
using System.ServiceModel;

namespace KBpGapmaBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKBpGapmaWCF", SessionMode = SessionMode.Required)]
    public interface IKBpGapmaWCF
    {
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKBpGapmaWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName,
                                   object Delta,
                                   int MaxErrors,
                                   out int ErrorCount,
                                   ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AS_GetRecords", ReplyAction = "http://kactus/IKBpGapmaWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName,
                                           int Count,
                                   out int RecsOut,
                                           int Options,
                                           string CommandText,
                                           ref object[] Params,
                                           ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AS_DataRequest", ReplyAction = "http://kactus/IKBpGapmaWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName,
                                object[] Data);

        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKBpGapmaWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AS_GetParams", ReplyAction = "http://kactus/IKBpGapmaWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName,
                                       ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AS_RowRequest", ReplyAction = "http://kactus/IKBpGapmaWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName,
                                       object Row,
                                        int RequestType,
                                       ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AS_Execute", ReplyAction = "http://kactus/IKBpGapmaWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName,
                                  string CommandText,
                                       ref object Params,
                                       ref object OwnerData);

        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/ProgramLogin", ReplyAction = "http://kactus/IKBpGapmaWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(
            object[] pDataIN,
            out object[] pDataOUT,
            out String pStError);
        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/Generic", ReplyAction = "http://kactus/IKBpGapmaWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKBpGapmaWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();
        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKBpGapmaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKBpGapmaWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams,
            string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/GenerarRMT", ReplyAction = "http://kactus/IKBpGapmaWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        Int32 GenerarRMT(object[] pDataIN);
        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKBpGapmaWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        //AGREGADO
        [OperationContract(Action = "http://kactus/IKBpGapmaWCF/EjecutarSQL", ReplyAction = "http://kactus/IKBpGapmaWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        Int32 EjecutarSQL(object[] pDataIN, 
            out object[] pDataOUT, out String pStError);
    }
}
