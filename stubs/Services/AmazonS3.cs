// Stand-in for the Amazon S3 upload service (AWS SDK: AmazonS3Client).
// PostObject copies the local file into a local bucket folder, <Application.persistentDataPath>/s3bucket/<key>,
// and calls back true; false when the file is missing or cannot be copied.
using System;
using System.IO;

namespace Amazon.S3
{
	public class AmazonS3Client
	{
		public const string BUCKET_FOLDER = "s3bucket";

		public static string GetBucketPath(string bucketKey)
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, BUCKET_FOLDER, bucketKey);
		}

		public void PostObject(string bucketKey, string localFile, Action<bool> callback)
		{
			bool success = false;
			if (!string.IsNullOrEmpty(bucketKey) && !string.IsNullOrEmpty(localFile) && File.Exists(localFile))
			{
				try
				{
					string target = GetBucketPath(bucketKey);
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(localFile, target, true);
					success = true;
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("[S3] " + e.Message);
				}
			}
			UnityEngine.Debug.Log(string.Format("[S3] PostObject {0} <- {1}: {2}", bucketKey, localFile, success ? "uploaded" : "failed"));
			if (callback != null)
			{
				callback(success);
			}
		}
	}
}
