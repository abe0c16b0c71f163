/*
 * Two classes with the same shape: a message plus a map from field name to its list of error
 * texts, which FileUploadRequest fills from a 400 response body.
 */
using System.Collections.Generic;

namespace Fenrinia.Core
{
	public class BadRequestModel
	{
		public string Message { get; set; }
		public Dictionary<string, List<string>> ModelState { get; set; }
	}

	public class BadRequestResponseModel
	{
		public string Message { get; set; }
		public Dictionary<string, List<string>> ModelState { get; set; }
	}
}
