/*
 * Reads typed resources from a .NET ResourceManager, either supplied through SetResourceManager or
 * built from resource files in a folder by LoadResourceFromMap. Until one is set, GetResource
 * returns the type's default. Lookup errors follow Mode: ThrowException, the default, raises
 * ResourceNotFoundException, while ReturnDefault yields default(T).
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Resources;

namespace Lordenix.Data.Resources
{
	public class DotNetResourceManager : IResourceManager
	{
		private readonly LordenixCore core;
		private ResourceManager manager;

		public DotNetResourceManager(LordenixCore core)
		{
			this.core = core;
			Mode = ExceptionMode.ThrowException;
		}

		public LordenixCore Core
		{
			get { return core; }
		}

		public ExceptionMode Mode { get; set; }

		public T GetResource<T>(string resourceName)
		{
			var result = default(T);
			try
			{
				if (manager == null) return result;

				// GetObject returns null for an unknown name, so a missing string comes back as
				// null without going through Mode. A wrong cast is rethrown regardless of Mode.
				result = (T)manager.GetObject(resourceName);

				return result;
			}
			catch (InvalidCastException)
			{
				throw;
			}
			catch (Exception)
			{
				switch (Mode)
				{
					case ExceptionMode.ReturnDefault:
						result = default(T);
						break;

					case ExceptionMode.ThrowException:
						throw new ResourceNotFoundException();

					default:
						result = default(T);
						break;
				}
			}

			return result;
		}

		public void SetResourceManager(ResourceManager manager)
		{
			if (manager == null) throw new ArgumentNullException("manager");

			this.manager = manager;
		}

		public void LoadResourceFromMap(string fullDirectoryPath, string baseResourceName)
		{
			if (fullDirectoryPath == null) throw new ArgumentNullException("fullDirectoryPath");
			if (baseResourceName == null) throw new ArgumentNullException("baseResourceName");

			// A missing folder is not an error, and the current manager stays as it was.
			if (!Directory.Exists(fullDirectoryPath)) return;
			try
			{
				manager = ResourceManager.CreateFileBasedResourceManager(baseResourceName, fullDirectoryPath, null);
			}
			catch (Exception ex)
			{
				// The message is fetched from core.Resources, and the base name and folder are
				// added to the exception's Data.
				throw new ResourceBuilderException(core.Resources.GetResource<string>("Data.Resources.CouldNotBuildManager"), ex)
				{
					Data =
					{
						{"BaseResource", baseResourceName},
						{"Directory", fullDirectoryPath}
					}
				};
			}
		}

		public enum ExceptionMode
		{
			ReturnDefault,
			ThrowException
		}
	}
}
