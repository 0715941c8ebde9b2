/*
 * Acts as a client proxy for a remote SOAP web service covering roaming sign-in and authorization,
 * several charging styles, locks, usage records, settlement and ledger uploads, catalog uploads,
 * user status changes and favorites. Each operation has three members: a blocking method that
 * hands its arguments to the inherited Invoke and casts the first element of the returned array,
 * and a Begin/End pair that does the same through BeginInvoke and EndInvoke. The operation name
 * string given to Invoke, BeginInvoke and EndInvoke is matched to the blocking method of that
 * name, so that method's SoapDocumentMethodAttribute supplies the action, namespaces and wrapped
 * literal style for all three. The class declares no fields; its only state is what it inherits,
 * such as Url, which the constructor fills with a default endpoint. Compiler warning 1591 for
 * missing XML doc comments is turned off for the public members and restored after the namespace.
 */
#pragma warning disable 1591

namespace Microsoft.ZJVNET.CommonFunction.SSOLIB.RoamAuth {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// The debugger steps over these members, and design tools open the class as source rather than
    /// as a visual component. The binding attribute names the WSDL binding that these operations
    /// belong to. Every operation attribute below uses this same namespace for its request and
    /// response, so a namespace change must be made in all of them at once.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="VNetCenterInterfaceForProvinceSoap", Namespace="http://service.roamhub.example/v1.0/")]
    public class VNetCenterInterfaceForProvince : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Sets only the endpoint. Timeout, credentials, proxy and cookie settings keep their
        /// inherited defaults; for example, the inherited Timeout is 100000 ms. Callers set any of
        /// these on the instance before the first call. Url stays writable, so a caller can aim one
        /// instance at another endpoint without changing this class.
        /// </summary>
        public VNetCenterInterfaceForProvince() {
            // The compiler joins the two literals into one constant string. The split falls in the
            // middle of a word, so an edit to the address must keep both halves consistent.
            this.Url = "https://internalsvc.roamhub.example/zx/VNetInterface/VNetForProvince/VNetCenterI" +
                "nterfaceForProvince.asmx";
        }
        
        /// <summary>
        /// With Literal use and Wrapped style, the request body is a single element named after the
        /// operation. Its children are the parameters in declared order, and each child element is
        /// named exactly after its C# parameter, so renaming or reordering a parameter here changes
        /// the message the server receives. The SOAPAction header comes from the first argument.
        /// BeginRoamAuth and EndRoamAuth have no attribute of their own and pass the name
        /// "RoamAuth", so they use this metadata too.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamAuth", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamAuthResult RoamAuth(string SenderID, string UserAccount, string Password, string IPAddress, string TimeStamp) {
            // Invoke serializes the values, posts them to Url and blocks until a reply or a
            // failure arrives. A SOAP fault surfaces as SoapException and a transport failure such
            // as a timeout as WebException; this method catches neither. Invoke pairs values with
            // parameters by position, so SenderID, UserAccount, Password, IPAddress and TimeStamp
            // become the first through fifth child elements in that order.
            object[] results = this.Invoke("RoamAuth", new object[] {
                        SenderID,
                        UserAccount,
                        Password,
                        IPAddress,
                        TimeStamp});
            // Invoke returns the return value at index 0, followed by any out or ref values. This
            // method has none, so the array holds one element, and the cast turns it into the
            // deserialized response object.
            return ((RoamAuthResult)(results[0]));
        }
        
        /// <summary>
        /// Starts the same RoamAuth exchange and returns at once without waiting for the reply. The
        /// optional callback runs when the call completes, and asyncState is handed back through
        /// the IAsyncResult. Element names and order come from RoamAuth's parameter list rather
        /// than from this one, so any change to either argument list must be mirrored in the other.
        /// </summary>
        public System.IAsyncResult BeginRoamAuth(string SenderID, string UserAccount, string Password, string IPAddress, string TimeStamp, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamAuth", new object[] {
                        SenderID,
                        UserAccount,
                        Password,
                        IPAddress,
                        TimeStamp}, callback, asyncState);
        }
        
        /// <summary>
        /// Expects the IAsyncResult that BeginRoamAuth returned on this same instance. EndInvoke
        /// waits if the call is still running, and it rethrows any fault or transport error at this
        /// point, so errors on the asynchronous path appear here and not in BeginRoamAuth.
        /// </summary>
        public RoamAuthResult EndRoamAuth(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Index 0 holds the return value exactly as in the blocking call, so both paths give
            // the same kind of result object.
            return ((RoamAuthResult)(results[0]));
        }
        
        /// <summary>
        /// Sends three values under the operation name RoamGetAuthorization: SenderID, UserID and
        /// TimeStamp. Unlike RoamAuth, it carries a user ID and no account or password fields.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamGetAuthorization", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamGetAuthorizationResult RoamGetAuthorization(string SenderID, string UserID, string TimeStamp) {
            // The element order on the wire follows this array, so it must stay SenderID, UserID,
            // TimeStamp to match the parameter list above.
            object[] results = this.Invoke("RoamGetAuthorization", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp});
            return ((RoamGetAuthorizationResult)(results[0]));
        }
        
        /// <summary>
        /// Sends the same three values without blocking. Serialization follows
        /// RoamGetAuthorization's metadata, because the operation name string, not this method's
        /// own signature, selects it.
        /// </summary>
        public System.IAsyncResult BeginRoamGetAuthorization(string SenderID, string UserID, string TimeStamp, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamGetAuthorization", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp}, callback, asyncState);
        }
        
        /// <summary>
        /// Pass only an IAsyncResult from BeginRoamGetAuthorization. Handing over a result from
        /// another Begin method of this class makes EndInvoke match the wrong operation.
        /// </summary>
        public RoamGetAuthorizationResult EndRoamGetAuthorization(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamGetAuthorizationResult)(results[0]));
        }
        
        /// <summary>
        /// In this operation TimeStamp is the second parameter, while RoamAuth puts it last, so
        /// positions must be checked per operation. SPList is written as a SPList element with one
        /// SPID child per array entry; for example, { "a", "b" } produces two SPID children in
        /// array order. NickName is sent as a plain string alongside UserID.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamLogout", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamLogoutResult RoamLogout(string SenderID, string TimeStamp, string UserID, string NickName, [System.Xml.Serialization.XmlArrayItemAttribute("SPID", IsNullable=false)] string[] SPList) {
            // Five values go out, and the string array rides as one slot of the object array, so
            // the array itself, not its items, fills the fifth position.
            object[] results = this.Invoke("RoamLogout", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        NickName,
                        SPList});
            return ((RoamLogoutResult)(results[0]));
        }
        
        /// <summary>
        /// This signature lacks the XmlArrayItem attribute. The items still go out as SPID
        /// elements, because serialization uses RoamLogout's parameter metadata.
        /// </summary>
        public System.IAsyncResult BeginRoamLogout(string SenderID, string TimeStamp, string UserID, string NickName, string[] SPList, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamLogout", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        NickName,
                        SPList}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for and returns the result of a call started by BeginRoamLogout, rethrowing any
        /// error that the call raised.
        /// </summary>
        public RoamLogoutResult EndRoamLogout(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamLogoutResult)(results[0]));
        }
        
        /// <summary>
        /// Fee is the only non-string parameter and is written as an XML integer. The proxy makes
        /// no range or sign check, so zero or negative amounts are sent exactly as given.
        /// TransactionID, ServiceID, ServiceItemID and ItemName are passed through unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamPayByItem", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamPayByItemResult RoamPayByItem(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee) {
            // There are eight values in parameter order; Fee is boxed into the object array, and
            // Invoke unboxes it when it writes the integer element.
            object[] results = this.Invoke("RoamPayByItem", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee});
            return ((RoamPayByItemResult)(results[0]));
        }
        
        /// <summary>
        /// Takes the same eight values plus a callback and state object, and returns at once. The
        /// reply is read later with EndRoamPayByItem.
        /// </summary>
        public System.IAsyncResult BeginRoamPayByItem(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamPayByItem", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee}, callback, asyncState);
        }
        
        /// <summary>
        /// Any exception from the asynchronous RoamPayByItem call surfaces here, not in the Begin
        /// method.
        /// </summary>
        public RoamPayByItemResult EndRoamPayByItem(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamPayByItemResult)(results[0]));
        }
        
        /// <summary>
        /// Adds StartTime, EndTime and IfExtend to the RoamPayByItem fields, giving eleven values
        /// in all. All three are strings, so the caller is responsible for their formatting; the
        /// proxy neither parses nor compares them, and an end before the start is sent unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamPayByPeriod", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamPayByPeriodResult RoamPayByPeriod(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, string StartTime, string EndTime, string IfExtend) {
            // The array must match the eleven-parameter order exactly. StartTime, EndTime and
            // IfExtend are all strings, so an accidental swap in this list compiles without
            // complaint and only changes which element each value lands in.
            object[] results = this.Invoke("RoamPayByPeriod", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee,
                        StartTime,
                        EndTime,
                        IfExtend});
            return ((RoamPayByPeriodResult)(results[0]));
        }
        
        /// <summary>
        /// Same eleven values on the non-blocking path; the metadata from RoamPayByPeriod decides
        /// their element names.
        /// </summary>
        public System.IAsyncResult BeginRoamPayByPeriod(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, string StartTime, string EndTime, string IfExtend, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamPayByPeriod", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee,
                        StartTime,
                        EndTime,
                        IfExtend}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result of a BeginRoamPayByPeriod call once it finishes, blocking if it has
        /// not.
        /// </summary>
        public RoamPayByPeriodResult EndRoamPayByPeriod(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamPayByPeriodResult)(results[0]));
        }
        
        /// <summary>
        /// Carries the RoamPayByPeriod fields without IfExtend, so ten values. It is a separate
        /// operation with its own action name, not a flag on RoamPayByPeriod.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamExtendPayByPeriod", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamExtendPayByPeriodResult RoamExtendPayByPeriod(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, string StartTime, string EndTime) {
            // Ten values in parameter order; Fee stays in the eighth position, between ItemName
            // and StartTime.
            object[] results = this.Invoke("RoamExtendPayByPeriod", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee,
                        StartTime,
                        EndTime});
            return ((RoamExtendPayByPeriodResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of RoamExtendPayByPeriod; its argument order must keep matching the
        /// blocking method.
        /// </summary>
        public System.IAsyncResult BeginRoamExtendPayByPeriod(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, string StartTime, string EndTime, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamExtendPayByPeriod", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee,
                        StartTime,
                        EndTime}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BeginRoamExtendPayByPeriod call and casts its first result slot.
        /// </summary>
        public RoamExtendPayByPeriodResult EndRoamExtendPayByPeriod(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamExtendPayByPeriodResult)(results[0]));
        }
        
        /// <summary>
        /// Fee and Count are adjacent integers. Because Invoke pairs values by position and both
        /// are ints, swapping them in any argument list would still compile and silently send each
        /// number in the other's element. For example, Fee 5 and Count 3 reversed would arrive as
        /// Fee 3 and Count 5.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamPayByBatch", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamPayByBatchResult RoamPayByBatch(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, int Count) {
            // Nine values: seven strings followed by Fee, then Count, as the parameter list
            // declares.
            object[] results = this.Invoke("RoamPayByBatch", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee,
                        Count});
            return ((RoamPayByBatchResult)(results[0]));
        }
        
        /// <summary>
        /// Same Fee-before-Count order as RoamPayByBatch; keep the two lists aligned.
        /// </summary>
        public System.IAsyncResult BeginRoamPayByBatch(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Fee, int Count, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamPayByBatch", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Fee,
                        Count}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes a BeginRoamPayByBatch call and returns its typed result.
        /// </summary>
        public RoamPayByBatchResult EndRoamPayByBatch(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamPayByBatchResult)(results[0]));
        }
        
        /// <summary>
        /// Takes two transaction IDs, OriginalTransactionID followed by CurrentTransactionID. Both
        /// are strings, so reversing them compiles and simply sends each value under the other's
        /// name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamBatchUsageRecord", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamBatchUsageRecordResult RoamBatchUsageRecord(string SenderID, string UserID, string TimeStamp, string OriginalTransactionID, string CurrentTransactionID, string ServiceID, string ServiceItemID, string ItemName) {
            // Eight string values, with the two transaction IDs in the fourth and fifth positions.
            object[] results = this.Invoke("RoamBatchUsageRecord", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        OriginalTransactionID,
                        CurrentTransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName});
            return ((RoamBatchUsageRecordResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form; the element order comes from RoamBatchUsageRecord's parameters, so
        /// this array must follow the same order.
        /// </summary>
        public System.IAsyncResult BeginRoamBatchUsageRecord(string SenderID, string UserID, string TimeStamp, string OriginalTransactionID, string CurrentTransactionID, string ServiceID, string ServiceItemID, string ItemName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamBatchUsageRecord", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        OriginalTransactionID,
                        CurrentTransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName}, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for and unpacks the result of BeginRoamBatchUsageRecord.
        /// </summary>
        public RoamBatchUsageRecordResult EndRoamBatchUsageRecord(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamBatchUsageRecordResult)(results[0]));
        }
        
        /// <summary>
        /// TimeStamp again precedes UserID here. Two integers, SequenceID and LockAmount, sit among
        /// the strings, and LockType and ExpireTime are strings that the proxy does not validate,
        /// so a past ExpireTime is sent as is.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamLock", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamLockResult RoamLock(string SenderID, string TimeStamp, string UserID, string TransactionID, int SequenceID, string LockType, int LockAmount, string ExpireTime, string ServiceID, string ServiceItemID, string ItemName) {
            // Eleven values; SequenceID fills the fifth slot and LockAmount the seventh, each
            // boxed and written as an XML integer.
            object[] results = this.Invoke("RoamLock", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        TransactionID,
                        SequenceID,
                        LockType,
                        LockAmount,
                        ExpireTime,
                        ServiceID,
                        ServiceItemID,
                        ItemName});
            return ((RoamLockResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking RoamLock with the same eleven values in the same order.
        /// </summary>
        public System.IAsyncResult BeginRoamLock(string SenderID, string TimeStamp, string UserID, string TransactionID, int SequenceID, string LockType, int LockAmount, string ExpireTime, string ServiceID, string ServiceItemID, string ItemName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamLock", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        TransactionID,
                        SequenceID,
                        LockType,
                        LockAmount,
                        ExpireTime,
                        ServiceID,
                        ServiceItemID,
                        ItemName}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the lock result once the asynchronous call ends, rethrowing its errors.
        /// </summary>
        public RoamLockResult EndRoamLock(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamLockResult)(results[0]));
        }
        
        /// <summary>
        /// Flux and Fee are adjacent integers, Flux first. As with Fee and Count in RoamPayByBatch,
        /// a swap would compile and send each number under the other's element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamPayByFlux", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamPayByFluxResult RoamPayByFlux(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Flux, int Fee) {
            // Nine values, with Flux eighth and Fee ninth.
            object[] results = this.Invoke("RoamPayByFlux", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Flux,
                        Fee});
            return ((RoamPayByFluxResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form; keep Flux before Fee to match RoamPayByFlux.
        /// </summary>
        public System.IAsyncResult BeginRoamPayByFlux(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, int Flux, int Fee, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamPayByFlux", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        Flux,
                        Fee}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BeginRoamPayByFlux call and returns the typed result.
        /// </summary>
        public RoamPayByFluxResult EndRoamPayByFlux(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamPayByFluxResult)(results[0]));
        }
        
        /// <summary>
        /// Sends StartTime and EndTime as strings together with the integers Duration and Fee. The
        /// proxy does not check that Duration agrees with the time span; for example, a one-hour
        /// span with Duration 0 is sent unchanged. TimeStamp is second and UserID third.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamPayByDuration", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamPayByDurationResult RoamPayByDuration(string SenderID, string TimeStamp, string UserID, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, string StartTime, string EndTime, int Duration, int Fee) {
            // Eleven values; the two times come before Duration and Fee, in the same order as the
            // parameters.
            object[] results = this.Invoke("RoamPayByDuration", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        StartTime,
                        EndTime,
                        Duration,
                        Fee});
            return ((RoamPayByDurationResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form with the same eleven values and ordering.
        /// </summary>
        public System.IAsyncResult BeginRoamPayByDuration(string SenderID, string TimeStamp, string UserID, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, string StartTime, string EndTime, int Duration, int Fee, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamPayByDuration", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        StartTime,
                        EndTime,
                        Duration,
                        Fee}, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes a BeginRoamPayByDuration call and casts index 0.
        /// </summary>
        public RoamPayByDurationResult EndRoamPayByDuration(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamPayByDurationResult)(results[0]));
        }
        
        /// <summary>
        /// Uses the same leading fields as RoamPayByDuration but has no Duration or Fee, so it
        /// sends nine string values.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamDurationUsageRecord", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamDurationUsageRecordResult RoamDurationUsageRecord(string SenderID, string TimeStamp, string UserID, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, string StartTime, string EndTime) {
            // All nine values are strings, so the compiler cannot catch positional mix-ups here;
            // the order must match the parameter list by hand.
            object[] results = this.Invoke("RoamDurationUsageRecord", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        StartTime,
                        EndTime});
            return ((RoamDurationUsageRecordResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of RoamDurationUsageRecord, with an argument order identical to the
        /// blocking method.
        /// </summary>
        public System.IAsyncResult BeginRoamDurationUsageRecord(string SenderID, string TimeStamp, string UserID, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, string StartTime, string EndTime, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamDurationUsageRecord", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName,
                        StartTime,
                        EndTime}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result of BeginRoamDurationUsageRecord once it is complete.
        /// </summary>
        public RoamDurationUsageRecordResult EndRoamDurationUsageRecord(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamDurationUsageRecordResult)(results[0]));
        }
        
        /// <summary>
        /// Puts UserID last, after TransactionID, which differs from most other operations here.
        /// Callers copying argument lists between methods must reorder them.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamPaymentConfirm", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamPaymentConfirmResult RoamPaymentConfirm(string SenderID, string TimeStamp, string TransactionID, string UserID) {
            // Four values: SenderID, TimeStamp, TransactionID, UserID.
            object[] results = this.Invoke("RoamPaymentConfirm", new object[] {
                        SenderID,
                        TimeStamp,
                        TransactionID,
                        UserID});
            return ((RoamPaymentConfirmResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form that keeps UserID in last place.
        /// </summary>
        public System.IAsyncResult BeginRoamPaymentConfirm(string SenderID, string TimeStamp, string TransactionID, string UserID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamPaymentConfirm", new object[] {
                        SenderID,
                        TimeStamp,
                        TransactionID,
                        UserID}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BeginRoamPaymentConfirm call and returns its result.
        /// </summary>
        public RoamPaymentConfirmResult EndRoamPaymentConfirm(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamPaymentConfirmResult)(results[0]));
        }
        
        /// <summary>
        /// Seven string values that identify the subscription by transaction, service and item.
        /// This operation carries no amount.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamCancelSubscription", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamCancelSubscriptionResult RoamCancelSubscription(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName) {
            // Values go in declared order; UserID is second and TimeStamp third, as in the pay
            // operations.
            object[] results = this.Invoke("RoamCancelSubscription", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName});
            return ((RoamCancelSubscriptionResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of RoamCancelSubscription.
        /// </summary>
        public System.IAsyncResult BeginRoamCancelSubscription(string SenderID, string UserID, string TimeStamp, string TransactionID, string ServiceID, string ServiceItemID, string ItemName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamCancelSubscription", new object[] {
                        SenderID,
                        UserID,
                        TimeStamp,
                        TransactionID,
                        ServiceID,
                        ServiceItemID,
                        ItemName}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the cancellation result once the call finishes.
        /// </summary>
        public RoamCancelSubscriptionResult EndRoamCancelSubscription(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamCancelSubscriptionResult)(results[0]));
        }
        
        /// <summary>
        /// SPBills is an array of SPBill objects. XmlSerializer writes each one from that type's
        /// public members, so changes to SPBill change this message as well. SettlementCycleType is
        /// a plain string with no check here.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/PreSettlement", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PreSettlementResult PreSettlement(string SenderID, string TimeStamp, string SettlementCycleType, SPBill[] SPBills) {
            // Four values, with the bill array as the fourth slot.
            object[] results = this.Invoke("PreSettlement", new object[] {
                        SenderID,
                        TimeStamp,
                        SettlementCycleType,
                        SPBills});
            return ((PreSettlementResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking PreSettlement; the array is read when the request is serialized, so it
        /// should not be modified until the call is under way.
        /// </summary>
        public System.IAsyncResult BeginPreSettlement(string SenderID, string TimeStamp, string SettlementCycleType, SPBill[] SPBills, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PreSettlement", new object[] {
                        SenderID,
                        TimeStamp,
                        SettlementCycleType,
                        SPBills}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the settlement result and rethrows any error from the asynchronous call.
        /// </summary>
        public PreSettlementResult EndPreSettlement(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PreSettlementResult)(results[0]));
        }
        
        /// <summary>
        /// The Async suffix belongs to the remote operation name. This method still blocks like
        /// every other blocking method here, and its non-blocking form is the Begin/End pair below.
        /// Each ProvinceGeneralBalance is serialized from its public members.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/ProvinceGeneralLedgerAsync", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProvinceGeneralLedgerAsyncResult ProvinceGeneralLedgerAsync(string SenderID, string TimeStamp, ProvinceGeneralBalance[] ProvinceGeneralBalances) {
            // Three values; the balance array is the third.
            object[] results = this.Invoke("ProvinceGeneralLedgerAsync", new object[] {
                        SenderID,
                        TimeStamp,
                        ProvinceGeneralBalances});
            return ((ProvinceGeneralLedgerAsyncResult)(results[0]));
        }
        
        /// <summary>
        /// The truly non-blocking path for this operation; it returns an IAsyncResult at once.
        /// </summary>
        public System.IAsyncResult BeginProvinceGeneralLedgerAsync(string SenderID, string TimeStamp, ProvinceGeneralBalance[] ProvinceGeneralBalances, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ProvinceGeneralLedgerAsync", new object[] {
                        SenderID,
                        TimeStamp,
                        ProvinceGeneralBalances}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginProvinceGeneralLedgerAsync and casts the result.
        /// </summary>
        public ProvinceGeneralLedgerAsyncResult EndProvinceGeneralLedgerAsync(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ProvinceGeneralLedgerAsyncResult)(results[0]));
        }
        
        /// <summary>
        /// Like the general-ledger call, it blocks despite its Async suffix. It sends
        /// ProvinceDetailBalance items instead.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/ProvinceDetailLedgerAsync", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProvinceDetailLedgerAsyncResult ProvinceDetailLedgerAsync(string SenderID, string TimeStamp, ProvinceDetailBalance[] ProvinceDetailBalances) {
            // Three values with the detail-balance array last.
            object[] results = this.Invoke("ProvinceDetailLedgerAsync", new object[] {
                        SenderID,
                        TimeStamp,
                        ProvinceDetailBalances});
            return ((ProvinceDetailLedgerAsyncResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of ProvinceDetailLedgerAsync.
        /// </summary>
        public System.IAsyncResult BeginProvinceDetailLedgerAsync(string SenderID, string TimeStamp, ProvinceDetailBalance[] ProvinceDetailBalances, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ProvinceDetailLedgerAsync", new object[] {
                        SenderID,
                        TimeStamp,
                        ProvinceDetailBalances}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result of BeginProvinceDetailLedgerAsync.
        /// </summary>
        public ProvinceDetailLedgerAsyncResult EndProvinceDetailLedgerAsync(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ProvinceDetailLedgerAsyncResult)(results[0]));
        }
        
        /// <summary>
        /// Uploads an array of ServiceRecord objects, each serialized from its public members.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/ServiceCatalogUpload", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceCatalogUploadResult ServiceCatalogUpload(string SenderID, string TimeStamp, ServiceRecord[] ServiceRecords) {
            // SenderID, TimeStamp and then the record array.
            object[] results = this.Invoke("ServiceCatalogUpload", new object[] {
                        SenderID,
                        TimeStamp,
                        ServiceRecords});
            return ((ServiceCatalogUploadResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of ServiceCatalogUpload.
        /// </summary>
        public System.IAsyncResult BeginServiceCatalogUpload(string SenderID, string TimeStamp, ServiceRecord[] ServiceRecords, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ServiceCatalogUpload", new object[] {
                        SenderID,
                        TimeStamp,
                        ServiceRecords}, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the catalog upload and returns its result.
        /// </summary>
        public ServiceCatalogUploadResult EndServiceCatalogUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ServiceCatalogUploadResult)(results[0]));
        }
        
        /// <summary>
        /// Uploads ServiceItemRecord entries under the operation name ProvinceServiceItemUpload.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/ProvinceServiceItemUpload", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProvinceServiceItemUploadResult ProvinceServiceItemUpload(string SenderID, string TimeStamp, ServiceItemRecord[] ServiceItemRecords) {
            // Three values, in the same layout as ServiceCatalogUpload.
            object[] results = this.Invoke("ProvinceServiceItemUpload", new object[] {
                        SenderID,
                        TimeStamp,
                        ServiceItemRecords});
            return ((ProvinceServiceItemUploadResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of ProvinceServiceItemUpload.
        /// </summary>
        public System.IAsyncResult BeginProvinceServiceItemUpload(string SenderID, string TimeStamp, ServiceItemRecord[] ServiceItemRecords, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ProvinceServiceItemUpload", new object[] {
                        SenderID,
                        TimeStamp,
                        ServiceItemRecords}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the result of the service item upload.
        /// </summary>
        public ProvinceServiceItemUploadResult EndProvinceServiceItemUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ProvinceServiceItemUploadResult)(results[0]));
        }
        
        /// <summary>
        /// The operation name is UserStatusChange, while the result type carries a Roam prefix.
        /// Invoke keys on the method name, so the string passed below must match this method's
        /// name, not the result type's.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/UserStatusChange", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamUserStatusChangeResult UserStatusChange(string SenderID, string TimeStamp, StatusRecord[] StatusRecords) {
            // Sends StatusRecords as the third value, after SenderID and TimeStamp.
            object[] results = this.Invoke("UserStatusChange", new object[] {
                        SenderID,
                        TimeStamp,
                        StatusRecords});
            return ((RoamUserStatusChangeResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form; it passes "UserStatusChange" so that it picks up this operation's
        /// metadata.
        /// </summary>
        public System.IAsyncResult BeginUserStatusChange(string SenderID, string TimeStamp, StatusRecord[] StatusRecords, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UserStatusChange", new object[] {
                        SenderID,
                        TimeStamp,
                        StatusRecords}, callback, asyncState);
        }
        
        /// <summary>
        /// Casts to RoamUserStatusChangeResult, the same type the blocking method returns.
        /// </summary>
        public RoamUserStatusChangeResult EndUserStatusChange(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamUserStatusChangeResult)(results[0]));
        }
        
        /// <summary>
        /// ItemURL is an ordinary string, not checked or encoded beyond normal XML escaping, and is
        /// sent with ItemName for the given UserID.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://service.roamhub.example/v1.0/RoamAddToMyFavorites", RequestNamespace="http://service.roamhub.example/v1.0/", ResponseNamespace="http://service.roamhub.example/v1.0/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoamAddToMyFavoritesResult RoamAddToMyFavorites(string SenderID, string TimeStamp, string UserID, string ItemName, string ItemURL) {
            // Five values; TimeStamp second and UserID third.
            object[] results = this.Invoke("RoamAddToMyFavorites", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        ItemName,
                        ItemURL});
            return ((RoamAddToMyFavoritesResult)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of RoamAddToMyFavorites.
        /// </summary>
        public System.IAsyncResult BeginRoamAddToMyFavorites(string SenderID, string TimeStamp, string UserID, string ItemName, string ItemURL, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("RoamAddToMyFavorites", new object[] {
                        SenderID,
                        TimeStamp,
                        UserID,
                        ItemName,
                        ItemURL}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the favorites result once the asynchronous call finishes, rethrowing any error
        /// it raised.
        /// </summary>
        public RoamAddToMyFavoritesResult EndRoamAddToMyFavorites(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RoamAddToMyFavoritesResult)(results[0]));
        }
    }
}

#pragma warning restore 1591
