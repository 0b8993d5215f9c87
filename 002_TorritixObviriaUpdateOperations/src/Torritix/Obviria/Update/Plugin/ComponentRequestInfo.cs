using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Obviria.Update.Custom;
using Torritix.Obviria.Update.Operations.Domain;

namespace Torritix.Obviria.Update.Plugin
{
    /// <summary>
    /// The updates a plug-in offers: one group of files per update.
    /// </summary>
    public class ComponentRequestInfo
    {
        public ComponentRequestInfo(List<ComponentRequestGroupInfo> groups)
        {
            Groups = groups;
        }

        public List<ComponentRequestGroupInfo> Groups { get; }

        public ComponentRequestGroupInfo GetGroup(Guid identifier)
        {
            return Groups.FirstOrDefault(group => group.UniqueID == identifier);
        }
    }

    public class ComponentRequestGroupInfo
    {
        public ComponentRequestGroupInfo(Guid uniqueID, string name, string description, string version, List<ComponentRequestItemInfo> requestItemList)
        {
            UniqueID = uniqueID;
            Name = name;
            Description = description;
            Version = version;
            RequestItemList = requestItemList;
        }

        public Guid UniqueID { get; }

        public string Name { get; }

        public string Description { get; }

        public string Version { get; }

        public List<ComponentRequestItemInfo> RequestItemList { get; }
    }

    /// <summary>
    /// One file of an update: where it comes from, where it goes and its hash.
    /// </summary>
    public class ComponentRequestItemInfo
    {
        public ComponentRequestItemInfo(Uri requestUri, string filePathName, HashInfo hash)
        {
            RequestUri = requestUri;
            FilePathName = filePathName;
            Hash = hash;
        }

        public Uri RequestUri { get; }

        public string FilePathName { get; }

        public HashInfo Hash { get; }

        /// <summary>
        /// A file is valid when it has a hash and lies in the plug-in's download folder.
        /// </summary>
        public bool IsValid(PluginContext context)
        {
            return Hash?.Data != null && Updates.CheckPathIsCanonicalize(context.DownloadPath, FilePathName);
        }

        /// <summary>
        /// Gets the file's response: the given state, or Failure when the file is not valid.
        /// </summary>
        public ResponseItemInfo ToResponseItemInfoWithValidation(PluginContext context, ResponseState state)
        {
            return new ResponseItemInfo(this, IsValid(context) ? state : ResponseState.Failure);
        }
    }

    public class HashInfo
    {
        public HashInfo(HashAlgorithmName algorithmName, byte[] data)
        {
            AlgorithmName = algorithmName;
            Data = data;
        }

        public HashAlgorithmName AlgorithmName { get; }

        public byte[] Data { get; }
    }
}
