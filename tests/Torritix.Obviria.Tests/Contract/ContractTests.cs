/*
 * Checks the parts of the update contract that other code relies on: which fields make two
 * TorritixUpdatePackageInfo equal, the SortOrder each ComponentType gets, and that a result
 * subclass survives DataContractSerializer when only the base type is named. Every package comes
 * from the Package helper, so each test changes just the argument it is about.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Torritix.Obviria.Update;
using Xunit;

namespace Torritix.Obviria.Tests.Contract
{
    public class ContractTests
    {
        /// <summary>
        /// Fixes every constructor argument except the id and the five optional ones, so two calls
        /// with the same id differ only where a test says; null dependencies become three empty id
        /// lists.
        /// </summary>
        internal static TorritixUpdatePackageInfo Package(Guid id, ComponentType type = ComponentType.Driver, string name = "Audio driver", string description = "d", UpdateDependency dependencies = null, string hash = "ab")
        {
            return new TorritixUpdatePackageInfo(id, "R1", name, "1.0", "A01", "2026-01-01", Criticality.Recommended, type, Category.Application,
                false, false, new Uri("http://127.0.0.1/p.exe"), "p.exe", 10, hash, HashAlgorithm.Sha256, description,
                dependencies ?? new UpdateDependency(new List<Guid>(), new List<Guid>(), new List<Guid>()), false, false, false, false, null);
        }

        [Fact]
        public void PackageEqualityCountsIdentityFieldsOnly()
        {
            var id = Guid.NewGuid();
            var a = Package(id, description: "one");
            // b differs from a in description, in dependencies with null lists and, below, in
            // HasChildren, yet must equal a and share its hash code, so none of these is part of
            // identity.
            var b = Package(id, description: "other", dependencies: new UpdateDependency(null, null, null));
            b.HasChildren(true);
            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            // Name does count: same id with another name is not equal.
            Assert.NotEqual(a, Package(id, name: "Video driver"));
            Assert.NotEqual(a, Package(Guid.NewGuid()));
            // Equals must give false, not throw, for null and for another type.
            Assert.False(a.Equals(null));
            Assert.False(a.Equals("text"));

            // Null fields take part in neither Equals nor the hash code.
            var c = Package(id, name: null, hash: null);
            Assert.Equal(c, Package(id, name: null, hash: null));
            Assert.Equal(c.GetHashCode(), Package(id, name: null, hash: null).GetHashCode());
            // c's null name and hash differ from a's set ones, so a null field still counts as
            // different from a value.
            Assert.NotEqual(c, a);
        }

        [Fact]
        public void SortOrderPutsApplicationsFirstAndBiosLast()
        {
            // OrderBy is stable, so ties keep the array's order: Application2 precedes Application
            // (both 1) and IsvDriver precedes Driver (both 2) because that is how they stand here.
            var types = new[] { ComponentType.Bios, ComponentType.Firmware, ComponentType.IsvDriver, ComponentType.Application2, ComponentType.Undefined, ComponentType.Driver, ComponentType.Application };
            Assert.Equal("Undefined 0, Application2 1, Application 1, IsvDriver 2, Driver 2, Firmware 3, Bios 4",
                string.Join(", ", types.Select(type => Package(Guid.NewGuid(), type)).OrderBy(package => package.SortOrder).Select(package => $"{package.ComponentType} {package.SortOrder}")));
        }

        [Fact]
        public void ResultSubclassCrossesAsOperationResult()
        {
            var package = Package(Guid.NewGuid());
            // Held as the base type so WriteObject writes it under OperationResult, as a receiver
            // expecting the base type would read it.
            OperationResult sent = new UpdatesApplyResult(new List<UpdateComponentApplyResult>
            {
                new UpdateComponentApplyResult(ApplyResultCode.RequiresReboot, package),
                new ISVUpdateComponentApplyResult(ApplyResultCode.Succeeded, package),
            });
            // The serializer is given only OperationResult, so both subclasses must be resolved
            // from what the stream records.
            var serializer = new DataContractSerializer(typeof(OperationResult));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, sent);
            // Rewinds so ReadObject starts at the written data instead of the stream's end.
            stream.Position = 0;

            var read = Assert.IsType<UpdatesApplyResult>(serializer.ReadObject(stream));
            Assert.Equal(new[] { ApplyResultCode.RequiresReboot, ApplyResultCode.Succeeded }, read.UpdateComponentApplyResultList.Select(r => r.Code).ToArray());
            Assert.IsType<ISVUpdateComponentApplyResult>(read.UpdateComponentApplyResultList[1]);
            // Compared through the identity equality tested above, so fields outside identity do
            // not affect this check.
            Assert.Equal(package, read.UpdateComponentApplyResultList[0].UpdateComponent);
        }
    }
}
