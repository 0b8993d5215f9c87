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
        /// <summary>Creates the offer of the groups.</summary>
        public ComponentRequestInfo(List<ComponentRequestGroupInfo> groups)
        {
            Groups = groups;
        }

        /// <summary>One group of files for each update.</summary>
        public List<ComponentRequestGroupInfo> Groups { get; }

        /// <summary>Gets the group of the update with the identifier, or null.</summary>
        public ComponentRequestGroupInfo GetGroup(Guid identifier)
        {
            return Groups.FirstOrDefault(group => group.UniqueID == identifier);
        }
    }

    /// <summary>One update a plug-in offers, with its files.</summary>
    public class ComponentRequestGroupInfo
    {
        /// <summary>Creates the update's group.</summary>
        public ComponentRequestGroupInfo(Guid uniqueID, string name, string description, string version, List<ComponentRequestItemInfo> requestItemList)
        {
            UniqueID = uniqueID;
            Name = name;
            Description = description;
            Version = version;
            RequestItemList = requestItemList;
        }

        /// <summary>The update's identifier.</summary>
        public Guid UniqueID { get; }

        /// <summary>The update's name.</summary>
        public string Name { get; }

        /// <summary>The update's description.</summary>
        public string Description { get; }

        /// <summary>The version the update installs.</summary>
        public string Version { get; }

        /// <summary>The files of the update.</summary>
        public List<ComponentRequestItemInfo> RequestItemList { get; }
    }

    /// <summary>
    /// One file of an update: where it comes from, where it goes and its hash.
    /// </summary>
    public class ComponentRequestItemInfo
    {
        /// <summary>Creates the file's entry.</summary>
        public ComponentRequestItemInfo(Uri requestUri, string filePathName, HashInfo hash)
        {
            RequestUri = requestUri;
            FilePathName = filePathName;
            Hash = hash;
        }

        /// <summary>Where the file is downloaded from.</summary>
        public Uri RequestUri { get; }

        /// <summary>Where the file is downloaded to.</summary>
        public string FilePathName { get; }

        /// <summary>The hash the file must have.</summary>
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

    /// <summary>A hash and its algorithm.</summary>
    public class HashInfo
    {
        /// <summary>Creates the hash.</summary>
        public HashInfo(HashAlgorithmName algorithmName, byte[] data)
        {
            AlgorithmName = algorithmName;
            Data = data;
        }

        /// <summary>The hash algorithm.</summary>
        public HashAlgorithmName AlgorithmName { get; }

        /// <summary>The hash's bytes.</summary>
        public byte[] Data { get; }
    }
}
