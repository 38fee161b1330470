using System;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class S3Manager
	{
		public static IAmazonS3 GetS3Client(S3Connection connection)
		{
			if (connection == null || string.IsNullOrEmpty(connection.AccessKeyId) || string.IsNullOrEmpty(connection.SecretAccessKeyID))
			{
				Kernel.UIService.ShowErrorMessage("The access key ID and the secret access key are required.", false);
				return null;
			}

			return GetS3Client(connection.AccessKeyId, connection.SecretAccessKeyID, RegionEndpoint.USEast1);
		}

		public static IAmazonS3 GetS3Client(string accessKeyId, string secretAccessKey, RegionEndpoint regionEndpoint)
		{
			return new AmazonS3Client(accessKeyId, secretAccessKey, regionEndpoint ?? RegionEndpoint.USEast1);
		}

		// The S3 region of a region name ("eu-west-1"); empty for us-east-1, as S3 names it.
		public static S3Region GetAwsRegionFromEndpoint(string region)
		{
			if (string.IsNullOrEmpty(region) || region == RegionEndpoint.USEast1.SystemName)
				return S3Region.USEast1;
			return S3Region.FindValue(region);
		}

		public static RegionEndpoint GetRegionEndpointFromS3Region(S3Region region)
		{
			var name = region == null ? string.Empty : region.Value;
			if (string.IsNullOrEmpty(name) || name == "US")
				return RegionEndpoint.USEast1;
			if (name == "EU")
				return RegionEndpoint.EUWest1;
			return RegionEndpoint.GetBySystemName(name);
		}

		public static bool CreateBucket(S3Connection connection, IAmazonS3 client, string name, string region)
		{
			try
			{
				var request = new PutBucketRequest
				{
					BucketName = name,
					BucketRegion = GetAwsRegionFromEndpoint(region),
					UseClientRegion = string.IsNullOrEmpty(region),
				};
				client.PutBucket(request);
				return true;
			}
			catch (AmazonS3Exception ex)
			{
				ManageAmazonS3Exception(ex, "CreateBucket");
				return false;
			}
		}

		// Logs an S3 error and tells the user what went wrong.
		public static void ManageAmazonS3Exception(AmazonS3Exception exception, string operation)
		{
			Kernel.LogService.LogError(exception);

			string message;
			switch (exception.ErrorCode)
			{
				case "InvalidAccessKeyId":
				case "SignatureDoesNotMatch":
					message = "The access key ID or the secret access key is not valid.";
					break;
				case "AccessDenied":
					message = "Access denied.";
					break;
				case "NoSuchBucket":
					message = "The bucket does not exist.";
					break;
				case "BucketAlreadyExists":
				case "BucketAlreadyOwnedByYou":
					message = "A bucket with this name already exists.";
					break;
				default:
					message = exception.Message;
					break;
			}
			Kernel.UIService.ShowErrorMessage(string.Format("{0}: {1}", operation, message), false);
		}
	}
}
