/*
 * Data shape of a cloud-states reply: success flag, message and state entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class ApiCloudStateResponse  {
	public bool success;
	public string message;
	public List<ApiCloudState> data;

}
