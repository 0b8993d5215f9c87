/*
 * Pairs catalog paths with legacy settings; the cache compares both to detect a change.
 */
using System;
using Torritix.Obviria.Update.Operations.Domain.Models;

namespace Torritix.Obviria.Update.Operations.Domain
{
	public class ApplicabilityCacheConfig
	{
		public String[] CatalogsPath { get; set; }

		public LegacyDcuConfig LegacyDcuConfig;
    }
}
