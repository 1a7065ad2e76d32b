STUBS := $(CURDIR)/stubs

$(STUBS)/libpas500.so: stubs/pas500.c
	gcc -shared -fPIC -Wall -o $@ $<

test: $(STUBS)/libpas500.so
	LD_LIBRARY_PATH=$(STUBS) dotnet test tests/pas500app.Tests

.PHONY: test
