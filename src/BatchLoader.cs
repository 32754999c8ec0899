/*
 * Loads each entry of Items through Driver in order, plays it, and blocks the calling thread until
 * that handle stops or Cancel is called, checking every 50 ms. Cancel stops every handle in
 * Handles and sets isCancelled. Nothing here clears isCancelled, so any later LoadAll stops before
 * its first item.
 */
using System.Threading;

public sealed class BatchLoader
{
	public DeviceDriver Driver;
	public string[] Items;
	public int[] Handles;
	private bool isLoading;
	private bool isCancelled;
	public int Delay;

	public BatchLoader()
	{

	}

	public void LoadAll()
	{

		this.isLoading = false;
		// An empty Items array or a missing Driver returns before Handles is replaced.
		if (this.Items.Length == 0)
		{
			return;
		}
		if (this.Driver == null)
		{
			return;
		}

		try
		{
			this.Handles = new int[this.Items.Length];

			for (int i = 0; i < this.Items.Length; i++)
			{
				if (this.isCancelled)
				{
					break;
				}

				this.isLoading = true;
				this.Handles[i] = this.Driver.Load(this.Items[i]);
				if (i < this.Handles.Length)
				{
					this.Driver.PlayById(this.Handles[i]);
					this.Driver.SetVolume(this.Handles[i], this.Delay);
					while (true)
					{
						if (this.isCancelled || this.Driver.IsStopped(this.Handles[i]))
						{
							break;
						}
						System.Threading.Thread.Sleep(50);
					}
				}
			}

			this.isLoading = false;
		}
		catch
		{
			this.isLoading = false;
		}

	}

	public void SetDriver(DeviceDriver driver)
	{
		this.Driver = driver;
	}

	public bool IsLoading()
	{
		return this.isLoading;
	}

	public void Cancel()
	{
		try
		{
			if (this.isCancelled)
			{
				return;
			}
			for (int i = 0; i < this.Handles.Length; i++)
			{
				this.Driver.StopById(this.Handles[i]);
			}
		}
		catch
		{
		}
		this.isCancelled = true;
		this.isLoading = false;
	}

}
