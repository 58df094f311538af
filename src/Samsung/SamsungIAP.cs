namespace Samsung {
	public enum BuildMode {
		Development,
		Production
	}

	public enum ItemType {
		item,
		subscription,
		all
	}

	/// <summary>
	/// Numeric values are fixed because the IAP service reads them as raw codes.
	/// </summary>
	public enum OperationMode {
		/// <summary>
		/// Every request fails in this mode, for testing error handling.
		/// </summary>
		OPERATION_MODE_TEST_FAILURE = 0,// test failure (TestMode). returns fail code in every request.
		OPERATION_MODE_PRODUCTION = 1,// __PRODUCT_RETAIL ( IAP service does not recommend oparation mode production for test)
		OPERATION_MODE_TEST = 2,// __PRODUCT_DELAY (IAP server offer FAKE result)
	}

	public enum TestResult {
		Success,
		Failure
	}
}
