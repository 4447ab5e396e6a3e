/// <summary>
/// Progress toward a target count; achieved once the count reaches it.
/// </summary>
public class Achievement
{
	public int count;
	public int target;

	public Achievement(int target)
	{
		this.target = target;
	}

	public bool IsAchieved()
	{
		return this.count >= this.target;
	}

	public void Increment()
	{
		if (!this.IsAchieved())
		{
			this.count++;
		}
	}
}
