namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using Serialize.Linq.Nodes;

    /// <summary>
    /// This class represents an asynchronous long-running operation progress.
    /// </summary>
    [DataContract(Name = "OperationProgress")]
    [KnownType(typeof(ExceptionDetail))]
    [Serializable]
    public class OperationProgress
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public OperationProgress()
        {
        }
        
        /// <summary>Constructor.</summary>
        public OperationProgress(
            Guid operationId,
            String owner,
            String itemName,
            Int64 bytesDownloaded,
            Int64 totalBytesToDownload,
            Int32 currentItem,
            Int32 totalItem,
            ProgressStage stage,
            Single stageCompletion,
            Single completion,
            Boolean isCancellationRequested,
            Boolean isFaulted,
            Boolean isCanceled,
            Boolean isCompleted,
            Exception exception)
        {
            // The constructor copies every value as given and checks no ranges, so consistency
            // between the byte, item and completion fields is up to the caller.
            this.OperationId = operationId;
            this.Owner = owner;
            this.BytesDownloaded = bytesDownloaded;
            this.TotalBytesToDownload = totalBytesToDownload;
            this.ItemName = itemName;
            this.CurrentItem = currentItem;
            this.TotalItem = totalItem;
            this.Stage = stage;
            this.StageCompletion = stageCompletion;
            this.Completion = completion;
            this.IsCancellationRequested = isCancellationRequested;
            this.IsFaulted = isFaulted;
            this.IsCanceled = isCanceled;
            this.IsCompleted = isCompleted;

            // With no exception the Exception property stays null, so callers must check it before
            // reading the fault detail.
            if (exception is object)
            {
                // The exception is wrapped as a FaultException carrying ExceptionDetail so it can
                // cross the WCF boundary; ExceptionDetail is declared as a known type on the class
                // for this reason.
                this.Exception = new FaultException<ExceptionDetail>(new ExceptionDetail(exception), new FaultReason(exception.Message), new FaultCode("UpdateOperationFault"), "http://schemas.microsoft.com/net/2005/12/windowscommunicationfoundation/dispatcher/fault");
            }
        }
        
        /// <summary>Gets or sets operation id.</summary>
        [DataMember(Name = "OperationId")]
        public Guid OperationId
        {
            // The setters are protected so only this type and its subclasses can change a progress
            // snapshot after construction.
            get;
            protected set;
        }
        
        /// <summary>Gets or sets a name of system component that started the operation. Any non-null string should be allowed.</summary>
        [DataMember(Name = "Owner")]
        public String Owner
        {
            get;
            protected set;
        }
        
        /// <summary>Gets or sets name of the current item for which progress is reported. This property would allow to report progress for the current download item while downloading a list of download items. Can be null.</summary>
        [DataMember(Name = "ItemName")]
        public String ItemName
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the index of the current item in the way as it is defined in the operation's item list. Has value zero if the current item is unknown.
        /// This property would allow to report progress for the item at the specific index while downloading a list of download items.</summary>
        [DataMember(Name = "CurrentItem")]
        public Int32 CurrentItem
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the count of items that are processed by the current stage. A value of zero means that the total count of items is unknown.
        /// This property would allow to track the count of items that are processed within an operation stage, e.g. in Download stage, 
        /// CurrentDownloadProgress is complete when BytesDownloaded equals TotalBytesToDownload, while  CurrentItem equals TotalItem. Is pending when TotalBytesToDownload is greater than BytesDownloaded, and TotalItem is greater than CurrentItem so both yet to complete.
        /// Property helps to relate CurrentItem and TotalItem to the Stage property, for example, Stage = ProgressStage.Downloading and TotalItem = 20 would mean that 20 total items are downloading.</summary>
        [DataMember(Name = "TotalItem")]
        public Int32 TotalItem
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the count of bytes that already have been downloaded in the current stage. A value of zero means that no bytes had been downloaded.
        /// This property would allow to calculate the relative downloading completion percentage, e.g. CurrentDownloadProgress is complete when BytesDownloaded equals TotalBytesToDownload.
        /// Is pending when TotalBytesToDownload is greater than BytesDownloaded.</summary>
        [DataMember(Name = "BytesDownloaded")]
        public Int64 BytesDownloaded
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the count of bytes estimated that are expected to be downloaded in the upcoming stage. 
        /// For example, each time a new item is started to download, this value should be set to the total size in bytes of the corresponding item. 
        /// A value of zero means the total count of byres to download are unknown and Completion calculation should fall back to counting items handled.
        /// This property would allow to relate BytesDownloaded to TotalBytesToDownload, for example, Stage = ProgressStage.Downloading and TotalBytesToDownload = 5000000 would mean that 5000000 bytes are supposed to be downloaded.</summary>
        [DataMember(Name = "TotalBytesToDownload")]
        public Int64 TotalBytesToDownload
        {
            // Zero here means the byte total is unknown, so any percentage from BytesDownloaded
            // divided by this value must guard against division by zero.
            get;
            protected set;
        }

        /// <summary>Gets or sets progress stage.</summary>
        [DataMember(Name = "Stage")]
        public ProgressStage Stage
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets progress percentage within current stage. Relative to 0.0f - 100.0f. Can be -1 if the stage does not support reporting progress.</summary>
        [DataMember(Name = "StageCompletion")]
        public Single StageCompletion
        {
            // The value -1 marks a stage that reports no progress, so it must not be treated as a
            // percentage.
            get;
            protected set;
        }

        /// <summary>Gets or sets total progress percentage of the all stage. Relative to 0.0f - 100.0f. Can be -1 if total job takes infinitely long or total progress unknown.</summary>
        [DataMember(Name = "Completion")]
        public Single Completion
        {
            // The value -1 marks unknown total progress and must be tested before showing
            // Completion as 0 to 100.
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether this operation has been cancelled by the external controller or not.</summary>
        [DataMember(Name = "IsCancellationRequested")]
        public Boolean IsCancellationRequested
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether this operation is faulted.</summary>
        [DataMember(Name = "IsFaulted")]
        public Boolean IsFaulted
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether this operation is cancelled.</summary>
        [DataMember(Name = "IsCanceled")]
        public Boolean IsCanceled
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether this operation is completed.</summary>
        [DataMember(Name = "IsCompleted")]
        public Boolean IsCompleted
        {
            get;
            protected set;
        }
        
        /// <summary>Gets or sets an exception that has likely occurred.</summary>
        [DataMember(Name = "Exception")]
        public FaultException<ExceptionDetail> Exception
        {
            get;
            protected set;
        }
    }
}
